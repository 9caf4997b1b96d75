using System.Collections.Generic;
using System.IO;
using Squirrel;

namespace Apollo
{
    /// <summary>
    /// Shared settings for the client: data-centre endpoints, tab identifiers, file paths and the
    /// update feed.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Each read builds a new dictionary, so changes made to the returned instance are lost on
        /// the next read. Keys are data-centre labels and values are API base URLs.
        /// </summary>
        public static Dictionary<string, string> Servers => new Dictionary<string, string>
        {
            {"DC-1", "https://dc1.service.example/api"},
            {"DC-2", "https://dc2.service.example/api"},
            {"DC-3", "https://dc3.service.example/api"},
        };

        /// <summary>
        /// Each tab identifier is a fixed GUID string. A new tab needs a freshly generated value,
        /// not a copy of an existing one.
        /// </summary>
        public static string GiftListTabIdentifier = "55CFBF05-9330-4EB3-8BA0-633F7187EF44";
        public static string GiftNewTabIdentifier = "7DFFFA42-1CB9-4C46-A1FA-DDB9EDC265A5";
        public static string MemberNewTabIdentifier = "36891C59-0C0C-47A3-8FD9-F3EE88A4940B";
        public static string SearchTabIdentifier = "D8384A30-7914-4636-BDE1-257D6D05D091";
        public static string TabIdentifierSurveyReport = "41423F04-7D25-4F9D-A310-E1931CDFA6ED";
        public static string TabIdentifierBestOfReport = "941D7FE6-429C-493D-96AE-818198199805";
        public static string TabIdentifierReportReceiptPoints = "B0C24DC1-360D-4C6F-8AC7-A3F055C98FCB";
        public static string TabIdentifierGeneralExcelReport = "BE775F96-BE15-4A1B-B15F-2DF3B802A634";
        public static string TabIdentifierGeneralExcelReportSettings = "F6E1C36D-B09B-48AD-9D2F-FC5B5CE253C1";

        public static string ShopListTabIdentifier = "65E9815D-E375-490A-BFC2-F90040BF6819";
        public static string ShopNewTabIdentifier = "E14DA1BA-DB71-4838-AF04-27C1C927DDF9";
        public static string CampaignListTabIdentifier = "F36F8EAF-71CA-49DC-8402-E33E683C1F8E";
        public static string CampaignNewTabIdentifier = "AEDA564E-E29A-4AFE-A72D-73946AE92AA2";
        public static string GiftQuotaListTabIdentifier = "1E032C2E-8756-4AD1-B9E5-8D51D15094D4";
        public static string GiftQuotaNewTabIdentifier = "57868C41-A673-4FBA-A6E4-BF72FF289142";
        public static string MallSettingsTabIdentifier = "576E45E4-079E-4A19-B0A6-42AB846ADB88";
        public static string SurveyListTabIdentifier = "F82EBF3F-2B2D-4B89-BEA6-80DE85579C5A";
        public static string SurveyNewTabIdentifier = "39857045-5BF9-45B6-BA44-2099E483C080";
        public static string MultiplierListTabIdentifier = "45F86150-946C-49A3-88D8-E825EA38DAE8";
        public static string MultiplierNewTabIdentifier = "51E6C437-F7F3-4125-BE5B-B9669D455376";
        public static string PointQuotaListTabIdentifier = "E4F7B5C7-B375-4AD5-A827-FB17E8371DA7";
        public static string PointQuotaNewTabIdentifier = "C2FA5883-5A72-4E54-AFEB-EAB12A0F67E1";
        public static string SectorNewTabIdentifier = "1685E3B5-E314-45B1-A5F0-99EE7A9C228E";
        public static string SectorListTabIdentifier = "00CDF649-F08B-4A6A-B2F0-BED5D1168258";
        public static string ContentPageListTabIdentifier = "1873B81D-8E1C-483B-A767-5390CD8C1CB7";
        public static string ContentPageNewTabIdentifier = "18B4C8F4-9BAD-49D0-BCFE-D17DCBF10AC3";
        public static string ContentTypeListTabIdentifier = "5AB556CA-FE29-4F3E-A1ED-C712C5B3C161";
        public static string ContentTypeNewTabIdentifier = "C867EBB9-6E51-4966-B33B-FEC76C5402B1";
        public static string ReportMailNewsListTabIdentifier = "48D62AD6-5E9E-4926-8E77-DAA540A3489B";
        public static string ReportMailNewsNewTabIdentifier = "25461BAD-AC73-47C8-A995-65623357E8EE";
        public static string MallGameListTabIdentifier = "D0C619F2-3394-4B2F-B0E0-8AE7DFC1F1DA";
        public static string MallGameNewTabIdentifier = "C0B8F4EB-E9E7-46D3-8EA4-939B27D14898";
        public static string PendingReceiptListTabIdentifier = "83E9FA16-C57E-4B96-A4E3-D4CCBB799770";
        public static string ExtraPointNewTabIdentifier = "C9FE96C5-1BD4-4FD4-BCA7-74A53331E4AF";
        public static string ExtraPointListTabIdentifier = "2DAD9961-012A-4972-BB2F-67F5DF30AAAD";
        public static string TroyTerminalListTabIdentifier = "B11BDCEE-58CB-4473-B83D-9686D68439B7";

        /// <summary>
        /// The trailing backslash lets callers append a file name by plain concatenation, for
        /// example UserDesktopPath + "report.xlsx".
        /// </summary>
        public static string UserDesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\";
        public static string Application = "ApolloDesktop";

        /// <summary>
        /// Squirrel's install root is used when it is known. When GetLocalAppDataDirectory returns
        /// null, the user's LocalApplicationData folder is used instead. Either way the result ends
        /// in \Apollo\Apollo.exe.
        /// </summary>
        public static string AppPath = Path.Combine(UpdateManager.GetLocalAppDataDirectory() ??
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Apollo", "Apollo.exe");

        /// <summary>
        /// The update feed is a fixed URL on the DC-1 host and does not follow the data centre
        /// picked from Servers.
        /// </summary>
        public static string UpdatePath = "https://dc1.service.example/download/client";

        public static string PlaceHolder = "XXX";
    }
}
