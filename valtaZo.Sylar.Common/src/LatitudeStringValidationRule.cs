/*
 * Accepts latitude as D°M'S with an N or S suffix, where each number may be empty, or as signed
 * decimal degrees.
 */
namespace valtaZo.Sylar.Common
{
    public class LatitudeStringValidationRule : RegexValidationRule
    {
        public LatitudeStringValidationRule()
        {
            Pattern1 = @"^([0-9]*)°([0-9]*)'([0-9]*[.,]?[0-9]*)\""([NSns])$";
            Pattern2 = @"^([-+]?[0-9]*[,.]?[0-9]+([eE][-+]?[0-9]+)?)°?$";
            ErrorMessage = "String must be in D°M'S or decimal degrees";
        }
    }
}
