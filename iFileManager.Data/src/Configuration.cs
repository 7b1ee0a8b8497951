/*
 * Key, value and description entry. Its length limits and required key are enforced when the
 * object goes through data-annotation validation.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace iFileManager.Data
{
    public class Configuration
    {
        public int Id { get; set; }
        
        /// <summary>
        /// A missing or empty key fails validation with the message given here.
        /// </summary>
        [StringLength(128)]
        [Required(ErrorMessage = "The configuration key can not be empty")]
        [DisplayName("Configuration key")]
        public string Key { get; set; }

        [StringLength(128)]
        [DisplayName("Value")]
        public string Value { get; set; }

        [StringLength(256)]
        [DisplayName("Description")]
        public string Description { get; set; }
    }
}
