/*
 * Holds a company name and a site name as two plain strings.
 */
namespace iFileManager.Data
{
    public class SiteConfiguraiton
    {
        public string CompanyName { get; set; }
        public string SiteName { get; set; }
    }
}
