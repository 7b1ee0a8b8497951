/*
 * Accepts longitude as D°M'S with an E or W suffix, where degrees and minutes need a digit, or as
 * signed decimal degrees.
 */
namespace valtaZo.Sylar.Common
{
    public class LongitudeStringValidationRule : RegexValidationRule
    {
        public LongitudeStringValidationRule()
        {
            Pattern1 = @"^([0-9]+)°([0-9]+)'([0-9]*[.,]?[0-9]*)\""([EWew])$";
            Pattern2 = @"^([-+]?[0-9]*[,.]?[0-9]+([eE][-+]?[0-9]+)?)°?$";
            ErrorMessage = "String must be in D°M'S or decimal degrees";
        }
    }
}
