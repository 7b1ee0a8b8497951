/*
 * Validates text by trying up to five regular expressions in order and passing it if any one
 * matches. Empty patterns are skipped, and if none match or all are empty the result is invalid
 * with ErrorMessage. Each pattern is compiled into a Regex only on first use and cached in its own
 * field. Setting a pattern clears that cache so the next validation rebuilds it.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A regex validation rule.
    /// </summary>
    public class RegexValidationRule : ValidationRule
    {
        #region Private Properties

        private Regex regex1;
        private Regex regex2;
        private Regex regex3;
        private Regex regex4;
        private Regex regex5;
        private String pattern1 = String.Empty;
        private String pattern2 = String.Empty;
        private String pattern3 = String.Empty;
        private String pattern4 = String.Empty;
        private String pattern5 = String.Empty;

        #endregion Private Properties

        public RegexValidationRule()
        {
            ErrorMessage = String.Empty;
        }

        /// <summary>
        /// The regex is passed by ref so the instance built here is stored in the caller's field
        /// and reused by later calls.
        /// </summary>
        private bool VerifyRegex(String input, ref Regex regex, String pattern)
        {
            if (regex == null)
            {
                regex = new Regex(pattern);
            }
            return regex.IsMatch(input);
        }


        #region Public properties

        /// <summary>
        /// RegEx pattern for Text Box
        /// </summary>
        public String Pattern1
        {
            get { return pattern1; }
            // Clearing the cached Regex keeps it from matching against the old pattern.
            set { pattern1 = value; regex1 = null; }
        }

        /// <summary>
        /// RegEx pattern for Text Box
        /// </summary>
        public String Pattern2
        {
            get { return pattern2; }
            set { pattern2 = value; regex2 = null; }
        }

        /// <summary>
        /// RegEx pattern for Text Box
        /// </summary>
        public String Pattern3
        {
            get { return pattern3; }
            set { pattern3 = value; regex3 = null; }
        }

        /// <summary>
        /// RegEx pattern for Text Box
        /// </summary>
        public String Pattern4
        {
            get { return pattern4; }
            set { pattern4 = value; regex4 = null; }
        }

        /// <summary>
        /// RegEx pattern for Text Box
        /// </summary>
        public String Pattern5
        {
            get { return pattern5; }
            set { pattern5 = value; regex5 = null; }
        }

        /// <summary>
        /// Error message for InValid Input...
        /// </summary>
        public String ErrorMessage
        { get; set; }

        #endregion Public properties

        #region "Overrides"

        public override ValidationResult Validate(object value,
            CultureInfo cultureInfo)
        {
            // Null and non-string values both fail this cast and throw instead of producing an
            // invalid result.
            String valueIn = value as String;

            if (valueIn == null)
            {
                throw new ArgumentException("value must be a string");
            }

            // Patterns are tried from 1 to 5 and the first match returns valid, so later patterns
            // never run for text an earlier one accepts.
            if (!String.IsNullOrEmpty(pattern1))
                if (VerifyRegex(valueIn, ref regex1, pattern1))
                    return new ValidationResult(true, null);

            if (!String.IsNullOrEmpty(pattern2))
                if (VerifyRegex(valueIn, ref regex2, pattern2))
                    return new ValidationResult(true, null);

            if (!String.IsNullOrEmpty(pattern3))
                if (VerifyRegex(valueIn, ref regex3, pattern3))
                    return new ValidationResult(true, null);

            if (!String.IsNullOrEmpty(pattern4))
                if (VerifyRegex(valueIn, ref regex4, pattern4))
                    return new ValidationResult(true, null);

            if (!String.IsNullOrEmpty(pattern5))
                if (VerifyRegex(valueIn, ref regex5, pattern5))
                    return new ValidationResult(true, null);

            // Reached when no pattern matched or every pattern is empty; for example, a rule with
            // no patterns set rejects every string.
            return new ValidationResult(false, ErrorMessage);
        }
        #endregion
    }
}
