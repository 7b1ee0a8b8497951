/*
 * Converts a data-access pre-start result into the module's entity, resolving device, checklist,
 * operator and each check by id in the master data.
 */
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public static class PreStartResultTranslator
    {
        public static PreStartResult ToEntity(this valtaZo.PAMS.DataAccess.PreStartResult dto, MasterData masterData)
        {
			var result = new PreStartResult()
			{
				Id = dto.Id,
				Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
			};
			var entity = result;

			// A null CheckListId or OperatorId leaves the property null.
			result.CheckList = masterData.PreStartCheckLists.GetOrNewOrDefault(dto.CheckListId);
			result.Operator = masterData.Operators.GetOrNewOrDefault(dto.OperatorId);
			result.UtcStart = dto.UtcStartTime;
			result.UtcEnd = dto.UtcEndTime;
			result.Result = dto.Result;
			result.UtcCreated = dto.UtcCreated;
            foreach(var detailDto in dto.Details){
				// Each detail goes through CopyOrAddEntity, so a detail whose key is already in
				// Details updates that instance instead of adding another.
				entity.Details.CopyOrAddEntity(
					new PreStartResultDetail{
						Id = detailDto.Id,
						PreStartCheck = masterData.PreStartChecks.GetOrNewEntity(detailDto.CheckId),
						UtcTimestamp = detailDto.UtcDateTime,
						Result = detailDto.Result,
						Notes = detailDto.Notes
					}
				);
            }
			return result;
        }
	}
}
