/*
 * Holds a license's company name and key, both starting as empty strings.
 */
namespace IsolatorPP.Configuration
{
    public class LicenseData
    {
        public LicenseData()
        {
            Company = string.Empty;
            Key = string.Empty;
        }
        public string Company { get; set; }
        public string Key { get; set; }
    }
}
