/*
 * Concrete sync lists. Each one pairs a server path and an element name with a CreateDTO that
 * decodes one element into a new entity. All but ParameterCodes delegate to the matching Decode
 * method.
 */
using System;
using System.Xml.Linq;


namespace valtaZo.PAMS.DataAccess.Sync
{
    class RequiredVersions : SyncListBase<RequiredVersion>
    {
        /// <summary>
        /// The first argument is the request path handed to SyncClient; the second is the element
        /// name matched in the response.
        /// </summary>
        public RequiredVersions()
            : base("/sync/requiredversions", "requiredversion")
        {
        }

        protected override RequiredVersion CreateDTO(XElement xelm)
        {
            return Decode.RequiredVersion(xelm, new RequiredVersion());
        }
    }


    class PreStartCheckListRules : SyncListBase<PreStartCheckListRule>
    {
        public PreStartCheckListRules()
            : base("/sync/prestartchecklistrules", "prestartchecklistrule")
        {
        }

        protected override PreStartCheckListRule CreateDTO(XElement xelm)
        {
            return Decode.PreStartCheckListRule(xelm, new PreStartCheckListRule());
        }
    }

    class PreStartCheckLists : SyncListBase<PreStartCheckList>
    {
        public PreStartCheckLists()
            : base("/sync/prestartchecklists", "prestartchecklist")
        {
        }

        protected override PreStartCheckList CreateDTO(XElement xelm)
        {
            return Decode.PreStartCheckList(xelm, new PreStartCheckList());
        }
    }

    class PreStartChecks : SyncListBase<PreStartCheck>
    {
        public PreStartChecks()
            : base("/sync/prestartchecks", "prestartcheck")
        {
        }

        protected override PreStartCheck CreateDTO(XElement xelm)
        {
            return Decode.PreStartCheck(xelm, new PreStartCheck());
        }
    }

    class SpatialModels : SyncListBase<SpatialModel>
    {
        public SpatialModels()
            : base("/sync/spatialmodels", "spatialmodel")
        {
        }

        protected override SpatialModel CreateDTO(XElement xelm)
        {
            return Decode.SpatialModel(xelm, new SpatialModel());
        }
    }

    class FixedObjects : SyncListBase<FixedObject>
    {
        public FixedObjects()
            : base("/sync/fixedobjects", "fixedobject")
        {
        }

        protected override FixedObject CreateDTO(XElement xelm)
        {
            return Decode.FixedObject(xelm, new FixedObject());
        }
    }

    class ParameterCodes : SyncListBase<ParameterCode>
    {
        public ParameterCodes()
            : base("/sync/parametercodes", "parametercode")
        {
        }

        protected override ParameterCode CreateDTO(XElement xelm)
        {
            // This builds the entity inline instead of calling Decode.ParameterCode, so it repeats
            // the base-field rules: required id, vendor and parameter, empty-string defaults,
            // enabled unless exactly "no", and optional modified. Edits to Decode's base helpers
            // must be mirrored here.
            return new ParameterCode
            {
                Id = (int)xelm.Attribute("id"),
                Name = (string)xelm.Attribute("name") ?? String.Empty,
                Code = (string)xelm.Attribute("code") ?? String.Empty,
                IsEnabled = ((string)xelm.Attribute("enabled") ?? String.Empty) != "no",
                UtcLastModified = (DateTime?)xelm.Attribute("modified"),

                VendorId = (int)xelm.Attribute("vendor"),
                ParameterId = (uint)xelm.Attribute("parameter")
            };
        }
    }
}
