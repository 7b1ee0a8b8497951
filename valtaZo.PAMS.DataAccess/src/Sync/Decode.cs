/*
 * Turns XML elements from the sync service into data-model objects. Each public decoder takes an
 * XElement and an entity that already exists, fills that entity from the element's attributes and
 * child elements, and returns the same instance. Most decoders first call one of the base helpers.
 * These chain TreeStructuredEntityBase to ListEntityBase to MasterEntityBase, so id, enabled,
 * modified, name, code and parentid are all read in one place before each type reads its own
 * attributes. Conversions use the XAttribute explicit casts: a nullable cast gives null for a
 * missing attribute, while a non-nullable cast throws. Yes/no flags go through BoolValue, and
 * angles go through DegreesToRadians.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    /// <summary>
    /// The class holds no state, and every decoder writes only to the entity passed in. The
    /// Debug.Assert checks are compiled out of release builds, so there a null argument fails at
    /// its first use instead.
    /// </summary>
    public static class Decode
    {
        // XML Booleans are very unhelpful, so we define an internal convention to allow
        // the converter functions to evaluate this.
        internal const string TrueString = "yes";
        internal const string FalseString = "no";

        #region Decode methods for DataModel classes

        public static Activity Activity(XElement xelm, Activity entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            // A missing workstate becomes an empty string rather than null.
            entity.WorkState = (string)(xelm.Attribute("workstate")) ?? String.Empty;

            return entity;
        }

        public static DelayCode DelayCode(XElement xelm, DelayCode entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            entity.WorkState = (string)(xelm.Attribute("workstate")) ?? String.Empty;
            // This is true only when the attribute is exactly "yes"; a missing attribute or any
            // other text gives false.
            entity.IsPlanned = BoolValue(xelm, "planned", false);

            return entity;
        }

        public static Device Device(XElement xelm, Device entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            XAttribute attrValue;
            // Each optional attribute is assigned only when it is present, so a missing one leaves
            // whatever value the entity already held.
            if ((attrValue = xelm.Attribute("type")) != null)
            {
                entity.Type = (uint)attrValue;
            }
            if ((attrValue = xelm.Attribute("subtype")) != null)
            {
                // subtype and vendor are parsed as unsigned 32-bit numbers and then narrowed to
                // byte.
                entity.SubType = (byte)(uint)attrValue;
            }
            if ((attrValue = xelm.Attribute("vendor")) != null)
            {
                entity.Vendor = (byte)(uint)attrValue;
            }
            if ((attrValue = xelm.Attribute("serialno")) != null)
            {
                entity.SerialNumber = (string)attrValue;
            }
            if ((attrValue = xelm.Attribute("description")) != null)
            {
                entity.Description = (string)attrValue;
            } 
            if ((attrValue = xelm.Attribute("spatialmodelid")) != null)
            {
                entity.SpatialModelId = (int)attrValue;
            }
            if ((attrValue = xelm.Attribute("ipaddress")) != null)
            {
                entity.IPAddress = (string)attrValue;
            }
            // Descendants searches every depth below the device element, so property elements may
            // sit inside a wrapper. Each one needs both an id and a value attribute, because a
            // missing one throws. The new array replaces any earlier Properties.
            entity.Properties = xelm
                .Descendants("property")
                .Select(x =>
                    new EntityProperty
                    {
                        PropertyId = (long)x.Attribute("id"),
                        Value = x.Attribute("value").Value
                    })
                .ToArray();

            return entity;
        }

        public static DeviceType DeviceType(XElement xelm, DeviceType entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // type is mandatory here. Unlike the casts used elsewhere, UInt32.Parse reads the raw
            // attribute text.
            entity.Type = UInt32.Parse(xelm.Attribute("type").Value);

            return entity;
        }

        public static EventCodeInfo EventCode(XElement xelm, EventCodeInfo entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // vendor is mandatory; the non-nullable cast throws when it is missing.
            entity.VendorId = (int)xelm.Attribute("vendor");
            // Only these exact lower-case strings are recognised. A missing or unknown eventtype
            // maps to EventType.Other.
            switch ((string)xelm.Attribute("eventtype"))
            {
                case "information":
                    entity.EventType = EventType.Information;
                    break;
                case "maintenance":
                    entity.EventType = EventType.Maintenance;
                    break;
                default:
                    entity.EventType = EventType.Other;
                    break;
            }
            // mid stays null when absent instead of defaulting to zero.
            entity.Mid = xelm.Attribute("mid") == null ? (uint?)null : (uint)xelm.Attribute("mid");
            // An oemcode overrides the Code already read by ListEntityBase and leaves EventCode
            // untouched. Otherwise the code attribute must be present and is tried as a number:
            // code="42" sets EventCode to 42, while code="E7" leaves EventCode as it was and keeps
            // "E7" in Code.
            if (xelm.Attribute("oemcode") != null)
            {
                entity.Code = (string)xelm.Attribute("oemcode");
            }
            else
            {
                int outin;
                if (Int32.TryParse(xelm.Attribute("code").Value, out outin))
                {
                    entity.EventCode = outin;
                }
            }
            // fmi is optional and is read as int, then narrowed to byte. Severity on the next line
            // is required.
            entity.Fmi = xelm.Attribute("fmi") == null ? (byte?)null : (byte)(int)xelm.Attribute("fmi");
            entity.Severity = (byte)(int)xelm.Attribute("severity");
            
            return entity;
        }

        public static FixedObject FixedObject(XElement xelm, FixedObject entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            entity.SpatialModelId = xelm.Attribute("spatialmodelid") == null ? (int?)null : (int)xelm.Attribute("spatialmodelid");
            // Latitude, longitude and altitude are required and kept as given; only the three
            // orientation angles are converted.
            entity.LatitudeDegrees = (double)xelm.Attribute("latitude");
            entity.LongitudeDegrees = (double)xelm.Attribute("longitude");
            entity.Altitude = (double)xelm.Attribute("altitude");
            // Angles arrive in degrees and are stored in radians, so yaw="90" becomes about
            // 1.5708.
            entity.Yaw = DegreesToRadians((double)xelm.Attribute("yaw"));
            entity.Pitch = DegreesToRadians((double)xelm.Attribute("pitch"));
            entity.Roll = DegreesToRadians((double)xelm.Attribute("roll"));
            return entity;
        }

        public static Geofence Geofence(XElement xelm, Geofence entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            // top and bottom are optional and stay null when missing.
            entity.Top = xelm.Attribute("top") == null ? (double?)null: (double)xelm.Attribute("top");
            entity.Bottom = xelm.Attribute("bottom") == null ? (double?)null : (double)xelm.Attribute("bottom");
            // Only direct points children are searched, then point elements at any depth under
            // them. Each point needs latitude and longitude. An element with no points gives an
            // empty array, not null.
            entity.Vertices = xelm
                .Elements("points")
                .Descendants("point")
                .Select(x => new GeofenceVertex
                    {
                         Latitude = (double)x.Attribute("latitude"),
                         Longitude = (double)x.Attribute("longitude"),
                    })
                .ToArray()
                ;
            // The material and loader id lists follow the same pattern, and each entry needs an id
            // attribute.
            entity.AssociatedMaterialIds = xelm
                .Elements("materials")
                .Descendants("material")
                .Select(x => (long)x.Attribute("id"))
                .ToArray();
            entity.AssociatedLoaderIds = xelm
                .Elements("loaders")
                .Descendants("loader")
                .Select(x => (long)x.Attribute("id"))
                .ToArray();
            // Each component is written into the entity's existing NormalVector, which therefore
            // needs at least three slots. Missing components default one by one towards (0, 0, 1),
            // so nz="0.5" alone gives (0, 0, 0.5).
            entity.NormalVector[0] = xelm.Attribute("nx") != null ? (double)xelm.Attribute("nx") : 0;
            entity.NormalVector[1] = xelm.Attribute("ny") != null ? (double)xelm.Attribute("ny") : 0;
            entity.NormalVector[2] = xelm.Attribute("nz") != null ? (double)xelm.Attribute("nz") : 1;

            return entity;
        }

        public static LoadGroup LoadGroup(XElement xelm, LoadGroup entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            // Load groups carry only the tree base fields.
            TreeStructuredEntityBase(xelm, entity);
            return entity;
        }
        
        public static PamsOperator Operator(XElement xelm, PamsOperator entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            // Only the list base fields are decoded.
            ListEntityBase(xelm, entity);
            return entity;
        }

        public static ParameterCode ParameterCode(XElement xelm, ParameterCode entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");
            ListEntityBase(xelm, entity);
            // Both vendor and parameter are required. ParameterCodes builds this type without
            // calling this method, so changes here do not reach that list.
            entity.VendorId = (int)xelm.Attribute("vendor");
            entity.ParameterId = (uint)xelm.Attribute("parameter");

            return entity;
        }

        public static PredefinedTextMessage PredefinedTextMessage(XElement xelm, PredefinedTextMessage entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            return entity;
        }

        public static PreStartCheckListRule PreStartCheckListRule(XElement xelm, PreStartCheckListRule entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // The nullable casts leave each id null when its attribute is absent.
            entity.DeviceId = (int?)xelm.Attribute("deviceid");
            entity.DeviceTypeId = (int?)xelm.Attribute("devicetypeid");
            entity.PreStartCheckListId = (int?)xelm.Attribute("checklistid");
            entity.ShortPreStartCheckListId = (int?)xelm.Attribute("shortchecklistid");
            // A missing prestartpolicy becomes 0.
            entity.Policy = ((int?)xelm.Attribute("prestartpolicy")).GetValueOrDefault();
            entity.AllowSkip = BoolValue(xelm, "allowskip", false);
            entity.AllowNotRequired = BoolValue(xelm, "allownotrequired", false);
            
            return entity;
        }

        public static PreStartCheckList PreStartCheckList(XElement xelm, PreStartCheckList entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
	        // Missing messages become empty strings, never null.
	        entity.PassMessage = (string)(xelm.Attribute("passmsg")) ?? String.Empty;
	        entity.LowSeverityFailureMessage =(string)(xelm.Attribute("faillowmsg")) ?? String.Empty;
	        entity.HighSeverityFailureMessage =(string)(xelm.Attribute("failhighmsg")) ?? String.Empty;
	        entity.UrgentSeverityFailureMessage = (string)(xelm.Attribute("failurgentmsg")) ?? String.Empty;
	        // A missing defectpolicy becomes 0.
	        entity.DefectPolicy = ((int?)xelm.Attribute("defectpolicy")).GetValueOrDefault();
            // Check ids come from direct prestartchecklistitem children, sorted by their required
            // ordinal attribute. For example, ordinals 2 then 1 with check ids 10 then 20 give
            // [20, 10]. OrderBy is stable, so items with equal ordinals keep document order.
            entity.PreStartChecks = xelm
                .Elements("prestartchecklistitem")
                .OrderBy(x => (int)x.Attribute("ordinal"))
                .Select(x =>(long)x.Attribute("checkid"))
                .ToArray()
                ;

            return entity;
        }

        public static PreStartCheck PreStartCheck(XElement xelm, PreStartCheck entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // The text that ListEntityBase read from the code attribute is moved into Description
            // and Code is then cleared. These two lines must stay after that call and in this
            // order.
            entity.Description = entity.Code;
            entity.Code = String.Empty;
            entity.Severity = (byte)(int)xelm.Attribute("severity");
            // subsystem may be absent, in which case it stays null.
            entity.Subsystem = (string)xelm.Attribute("subsystem");
            entity.DefectId = (int?)xelm.Attribute("defectid");
            
            return entity;
        }

        public static RequiredVersion RequiredVersion(XElement xelm, RequiredVersion entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            entity.DeviceTypeId = (int?)xelm.Attribute("devicetypeid");
            entity.DeviceId = (int?)xelm.Attribute("deviceid");
            // severity is required; the ids and platform are optional.
            entity.Severity = (int)xelm.Attribute("severity");
            entity.Platform = (string)xelm.Attribute("platform");
            return entity;
        }

        public static Rule Rule(XElement xelm, Rule entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // ruletype, ordinal and ruleflags are required. The integers are cast straight to the
            // enums, so a number with no named member is kept without error.
            entity.RuleType = (RuleType)(int)xelm.Attribute("ruletype");
            entity.Ordinal = Int32.Parse(xelm.Attribute("ordinal").Value);
            // Periods are given in seconds, so activeperiod="90" gives 00:01:30. A missing period
            // becomes TimeSpan.Zero rather than null.
            entity.ActivePeriod = xelm.Attribute("activeperiod") == null ? TimeSpan.Zero : TimeSpan.FromSeconds((double)xelm.Attribute("activeperiod"));
            entity.InactivePeriod = xelm.Attribute("inactiveperiod") == null ? TimeSpan.Zero : TimeSpan.FromSeconds((double)xelm.Attribute("inactiveperiod"));
            // The value is read as a nullable long and converted to the nullable flags enum, so an
            // absent attribute yields null.
            entity.InvertFlags = (RuleInvertFlags?)(long?)xelm.Attribute("invertflags");
            entity.DeviceTypeId1 = (int?)xelm.Attribute("devicetypeid1");
            entity.DeviceId1 = (int?)xelm.Attribute("deviceid1");
            entity.DeviceTypeId2 = (int?)xelm.Attribute("devicetypeid2");
            // ThreatId is taken from the deviceid2 attribute.
            entity.ThreatId = (int?)xelm.Attribute("deviceid2");
            entity.StartTime = (int?)xelm.Attribute("starttime");
            entity.EndTime = (int?)xelm.Attribute("endtime");
            entity.GeofenceId = (int?)xelm.Attribute("geofenceid");
            entity.OperatorId = (int?)xelm.Attribute("operatorid");
            entity.ActivityId = (int?)xelm.Attribute("activityid");
            entity.DelayCodeId = (int?)xelm.Attribute("delaycodeid");
            entity.MaterialId = (int?)xelm.Attribute("materialid");

            entity.RuleFlags = (RuleFlags)(int)xelm.Attribute("ruleflags");
            // The four real values and the four integer values are all optional and stay null when
            // absent.
            entity.Value1 = (double?)xelm.Attribute("value1");
            entity.Value2 = (double?)xelm.Attribute("value2");
            entity.Value3 = (double?)xelm.Attribute("value3");
            entity.Value4 = (double?)xelm.Attribute("value4");
            entity.IValue1 = (int?)xelm.Attribute("ivalue1");
            entity.IValue2 = (int?)xelm.Attribute("ivalue2");
            entity.IValue3 = (int?)xelm.Attribute("ivalue3");
            entity.IValue4 = (int?)xelm.Attribute("ivalue4");

            return entity;
        }

        public static Shift Shift(XElement xelm, Shift entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");
            ListEntityBase(xelm, entity);
            // starttime and endtime are required and given in milliseconds, so 28800000 becomes
            // 08:00:00.
            entity.StartTimeAsTimeSinceMidnightUtc = TimeSpan.FromMilliseconds((long)xelm.Attribute("starttime"));
            entity.EndTimeAsTimeSinceMidnightUtc = TimeSpan.FromMilliseconds((long)xelm.Attribute("endtime"));
	        // The offset and duration are set only when present; otherwise the entity keeps its
	        // prior values.
	        if (xelm.Attribute("startoffsetms") != null)
            {
                entity.StartTimeOfDayAsTimeSinceMidnight = TimeSpan.FromMilliseconds((long)xelm.Attribute("startoffsetms"));
            }
	        if (xelm.Attribute("durationms") != null)
            {
                entity.Duration = TimeSpan.FromMilliseconds((long)xelm.Attribute("durationms"));
            }

            return entity;
        }

        public static Material Material(XElement xelm, Material entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            // Density and angle of repose stay null when absent. waste is true only for exactly
            // "yes".
            entity.Density = (double?)xelm.Attribute("density");
            entity.IsWaste = BoolValue(xelm, "waste", false);
            entity.AngleOfRepose = (double?)xelm.Attribute("reposeangle");
            return entity;
        }

        public static SpatialModel SpatialModel(XElement xelm, SpatialModel entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);

            // SingleOrDefault yields null when no footprint element exists and throws
            // InvalidOperationException when there is more than one. Vertices are gathered from
            // every depth below the footprint, and each needs x and y.
            entity.Footprint = xelm
                .Descendants("footprint")
                .Select(x => new Footprint
                    {
                        Vertices = x
                            .Descendants("vertex")
                            .Select(v => new Vertex2d
                                {
                                    X = (double)v.Attribute("x"),
                                    Y = (double)v.Attribute("y")
                                })
                            .ToArray()
                    })
                .SingleOrDefault();

            // Geometry follows the same single-or-null rule. Each component needs an id, and each
            // of its vertex elements describes one extrusion line from (x1, y1, z1) to (x2, y2,
            // z2), with all six coordinates required.
            entity.Geometry = xelm
                .Descendants("geometry")
                .Select(x => new Geometry
                    {
                        Components = x
                            .Descendants("component")
                            .Select(c => new ExtrudedComponent
                                {
                                    Id = (int)c.Attribute("id"),
                                    Name = (string)c.Attribute("name"),
                                    ExtrusionLines = c
                                        .Descendants("vertex")
                                        .Select(v => new ExtrusionLine
                                            {
                                                V1 = new Vertex3d
                                                    {
                                                        X = (double)v.Attribute("x1"),
                                                        Y = (double)v.Attribute("y1"),
                                                        Z = (double)v.Attribute("z1")
                                                    },
                                                V2 = new Vertex3d
                                                    {
                                                        X = (double)v.Attribute("x2"),
                                                        Y = (double)v.Attribute("y2"),
                                                        Z = (double)v.Attribute("z2")
                                                    }
                                            })
                                        .ToArray()
                                })
                            .ToArray()
                    })
                .SingleOrDefault();
            return entity;
        }

        public static SoftwareVersion SoftwareVersion(XElement xelm, SoftwareVersion entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            entity.DeviceId = (int?)xelm.Attribute("deviceid");
            entity.Platform = (string)xelm.Attribute("platform");
            // created is required; a missing one makes the cast throw.
            entity.UtcCreated = (DateTime)xelm.Attribute("created");
            return entity;
        }

        public static Tagset Tagset(XElement xelm, Tagset entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            ListEntityBase(xelm, entity);
            // Unlike the other flags this defaults to true, so only an exact "no" turns
            // multi-select off.
            entity.MultiSelect = BoolValue(xelm, "multiselect", true);

            return entity;
        }

        public static Tag Tag(XElement xelm, Tag entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            // tagsetid is required.
            entity.TagSetId = (int)xelm.Attribute("tagsetid");

            return entity;
        }

        public static PredefinedDefect PredefinedDefect(XElement xelm, PredefinedDefect entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            TreeStructuredEntityBase(xelm, entity);
            // severity is required and narrowed to byte. oos is true only for exactly "yes".
            entity.Severity = (byte)(int)xelm.Attribute("severity");
            entity.OutOfService = BoolValue(xelm, "oos", false);

            return entity;
        }
        
        #endregion

        #region Helper methods to unwind DataModel inheritance

        /// <summary>
        /// Unwinds the inheritance in DataModel.TreeStructuredEntityBase
        /// </summary>
        /// <param name="xelm">The XElement being parsed</param>
        /// <param name="entity">A POCO derived from DataModel.TreeStructuredEntityBase</param>
        public static void TreeStructuredEntityBase(XElement xelm, TreeStructuredEntityBase entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            // The list base fields are filled first, then the optional parent id, which stays null
            // when absent.
            ListEntityBase(xelm, entity);
            entity.ParentId = (int?)xelm.Attribute("parentid");
        }

        /// <summary>
        /// Unwinds the inheritance in DataModel.ListEntityBase
        /// </summary>
        /// <param name="xelm">The XElement being parsed</param>
        /// <param name="entity">A POCO derived from DataModel.ListEntityBase</param>
        public static void ListEntityBase(XElement xelm, ListEntityBase entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            MasterEntityBase(xelm, entity);
            entity.Name = (string)(xelm.Attribute("name")) ?? String.Empty;
            // Name and code default to empty strings. Decoders such as PreStartCheck and EventCode
            // may overwrite Code afterwards.
            entity.Code = (string)(xelm.Attribute("code")) ?? String.Empty;
        }

        /// <summary>
        /// Unwinds the inheritance in DataModel.MasterEntityBase
        /// </summary> 
        /// <param name="xelm">The XElement being parsed</param>
        /// <param name="entity">A POCO derived from DataModel.MasterEntityBase</param>
        public static void MasterEntityBase(XElement xelm, MasterEntityBase entity)
        {
            Debug.Assert(xelm != null, "xelm != null");
            Debug.Assert(entity != null, "entity != null");

            // id is the one attribute the base chain requires. enabled defaults to true and
            // modified defaults to null.
            entity.Id = (int)xelm.Attribute("id");
            entity.IsEnabled = BoolValue(xelm, "enabled", true);
            entity.UtcLastModified = (DateTime?)xelm.Attribute("modified");
        }

        /// <summary>
        /// Reads a yes/no attribute that has a default. The comparison is exact, so with a default
        /// of true, enabled="false" or "No" still reads as true. With a default of false,
        /// planned="true" reads as false.
        /// </summary>
        private static bool BoolValue(XElement xelm, XName name, bool defaultValue)
        {
            Debug.Assert(xelm != null);

            if (defaultValue)
            {
                return ((string)xelm.Attribute(name) ?? String.Empty) != FalseString;
            }
            return ((string)xelm.Attribute(name) ?? String.Empty) == TrueString;
        }

        private static double DegreesToRadians(double degrees)
        {
            // 180 degrees becomes π, and 90 becomes π/2.
            return (degrees / 180.0) * Math.PI;
        }
        #endregion
    }
}
