/*
 * Builds a VersionEntity from a SoftwareVersion DTO as an extension method and resolves the
 * optional device from MasterData. The DTO's Name, Code and Platform go into ModuleName, Version
 * and PlatformName.
 */
using System;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class VersionTranslator
    {
        public static VersionEntity ToEntity(this valtaZo.PAMS.DataAccess.SoftwareVersion dto, MasterData masterData)
        {
            // A missing DeviceId leaves Device null.
            var device = dto.DeviceId.HasValue ? masterData.Devices.GetOrNewEntity(dto.DeviceId.Value) : null;

            return new VersionEntity
            {
                Id           = dto.Id                    ,
                Device       = device                    ,
                PlatformName = dto.Platform              ,
                ModuleName   = dto.Name                  ,
                Version      = dto.Code                  ,
                UtcLastModified = dto.UtcLastModified    ,
                UtcCreated      = dto.UtcCreated
            };
        }
    }
}
