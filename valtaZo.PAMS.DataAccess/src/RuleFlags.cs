using System;

#pragma warning disable 1591

namespace valtaZo.PAMS.DataAccess
{
    [Flags]
    public enum RuleFlags
    {
        None = 0,

        // Bit 0 - 1:
        // Match material mismatches with one or many waste materials
        MaterialMismatch_AnyWasteMaterial = 0x00000001,

        // Bit 1 - 2:
        // Match material mismatches with one or many product materials
        MaterialMismatch_AnyProductMaterial = 0x00000002,

        // Mask to access material categories 
        MaterialMismatch_MaterialCategoryMask = MaterialMismatch_AnyWasteMaterial | MaterialMismatch_AnyProductMaterial,

        // Bit 2 - 4:
        // Source is Loader or Truck, defines expected load source and truck location
        // Normal = 0, (truck at loader)
        // Dump = 1, (truck at dump location)
        MaterialMismatch_DumpWarning = 0x00000004,

        // Bits 2-4
        MaterialMismatch_WarningTypeMask = 0x0000001C,

        // Bit 0 - 1:
        // AutoLogoff Rule - AutoLogoffType
        AutoLogoff_Utilisation = 0x01,

        AutoLogoff_EndOfShift = 0x02,

        Autologoff_AutoLogoffTypeMask = AutoLogoff_Utilisation | AutoLogoff_EndOfShift,

        // Bit 2 - 4
        AutoLogoff_ActivityDelay = 0x04,

        AutoActivityLogoff = AutoLogoff_ActivityDelay,

        // Bit 0 - 1
        SpeedLimit_LoadedVehicleOnly = 0x01,

        // Bit 0 - 1
        MachineAbule_OperatorDismissableOption = 0x01,

        // Bit 2 - 4
        GearSelectionRule_Loaded = 0x04,

        // Bit 3 - 8
        GearSelectionRule_Empty = 0x08,

        Loaded = GearSelectionRule_Loaded,

        Empty = GearSelectionRule_Empty
    }
}
