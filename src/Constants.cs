/*
 * Holds only compile-time values: no code runs here, and nothing can change them while the program
 * runs. Because they are const, each value is copied into the code that uses it when that code
 * compiles, so an edit takes effect only after its users are rebuilt. Each mail host pairs with
 * its address domain through a shared name prefix, such as GMAIL_HOST with GMAIL_ID, and a few
 * hosts have no domain partner.
 */
namespace MacMBoxExport
{
    /// <summary>
    /// Export type codes (as GetSelectedExportType maps the format list), provider IMAP hosts with their address
    /// domains, help addresses, product names and the config file's location.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The export codes run from 0 to 19 with no gap or repeat, so each value names exactly one
        /// choice. Renumbering one changes what every stored or compared code means, and a new
        /// choice needs the next free value, 20.
        /// </summary>
        public const int Const_PST = 0;
        public const int const_isEML = 1;
        public const int Const_eml_x = 2;
        public const int const_isMSG = 3;
        public const int const_isMBOX = 4;
        public const int const_isHTML = 5;
        public const int const_isMHT = 6;
        public const int Const_csv = 7;
        public const int const_isTB = 8;
        public const int const_isOLM = 9;
        public const int const_isDOC = 10;
        public const int const_isTXT = 11;
        public const int const_isPDF = 12;
        /// <summary>
        /// Codes 13 to 19 continue the same numbering as the codes above; nothing in the values
        /// marks them as a separate group, so only a comparison with these constants can tell them
        /// apart.
        /// </summary>
        public const int const_isImap = 13;
        public const int const_isGMail = 14;
        public const int const_isGoogleApps = 15;
        public const int const_isOffice365 = 16;
        public const int const_isLiveExchange = 17;
        public const int const_isRediffmail = 18;
        public const int const_isYahoo = 19;

        /// <summary>
        /// The port is kept as text, not as a number, so code that needs an int port must parse it:
        /// int.Parse(IMAP_PORT) gives 993. On this port, MailKit's SecureSocketOptions.Auto, which
        /// both mail clients pass, opens TLS at once rather than through STARTTLS.
        /// </summary>
        public const string IMAP_PORT = "993";

        /// <summary>
        /// Each _ID begins with "@", so it can be tested against the end of a full address. A login
        /// ending in GMAIL_ID matches, but an address at a subdomain such as mail.gmail.com does
        /// not, because the character before gmail.com is a dot, not "@".
        /// </summary>
        public const string AIM_HOST = "imap.aim.com";
        public const string AIM_ID = "@aim.com";
        /// <summary>
        /// AMAZON_HOST has no _ID partner, and neither do GODADDY_HOST, IBMV_HOST or
        /// NAMECHEAP_HOST. No address domain here leads to these hosts, so choosing one needs the
        /// host itself.
        /// </summary>
        public const string AMAZON_HOST = "imap.mail.us-east-1.awsapps.com";
        public const string AOL_HOST = "imap.aol.com";
        public const string AOL_ID = "@aol.com";
        public const string ARCOR_HOST = "imap.arcor.de";
        public const string ARCOR_ID = "@arcor.de";
        public const string ARUBA_HOST = "imaps.aruba.it";
        public const string ARUBA_ID = "@aruba.it";
        public const string ATNT_HOST = "imap.mail.att.net";
        public const string ATNT_ID = "@att.net";
        public const string BOL_HOST = "imap.bol.com.br";
        public const string BOL_ID = "@bol.com.br";
        public const string BTMAIL_HOST = "mail.btinternet.com";
        public const string BTMAIL_ID = "@btinternet.com";
        public const string BTOPENWORLDMAIL_HOST = "mail.btopenworld.com";
        public const string BTOPENWORLDMAIL_ID = "@btopenworld.com";
        public const string CENTURY_HOST = "mail.centurylink.net";
        public const string CENTURY_ID = "@centurylink.net";
        public const string CHARTER_HOST = "mobile.charter.net";
        public const string CHARTER_ID = "@charter.net";
        public const string COMCAST_HOST = "imap.comcast.net";
        public const string COMCAST_ID = "@comcast.net";
        public const string COX_HOST = "imap.cox.net";
        public const string COX_ID = "@cox.net";
        public const string FASTMAIL_HOST = "imap.fastmail.com";
        public const string FASTMAIL_ID = "@fastmail.com";
        public const string FAST_WEBNET_HOST = "imap.fastwebnet.it";
        public const string FAST_WEBNET_ID = "@fastwebnet.it";
        public const string GMAIL_HOST = "imap.gmail.com";
        public const string GMAIL_ID = "@gmail.com";
        public const string GMX_HOST = "imap.gmx.com";
        public const string GMX_ID = "@gmx.com";
        public const string GODADDY_HOST = "imap.secureserver.net";
        public const string IBMV_HOST = "imap.notes.na.collabserv.com";
        public const string ICLOUD_HOST = "imap.mail.me.com";
        public const string ICLOUD_ID = "@icloud.com";
        public const string KPN_HOST = "imap.kpnmail.nl";
        public const string KPN_ID = "@kpnmail.nl";
        public const string LIBERO_HOST = "imapmail.libero.it";
        public const string LIBERO_ID = "@libero.it";
        public const string LYCOS_HOST = "imap.mail.lycos.com";
        public const string LYCOS_ID = "@lycos.com";
        public const string MAIL2WORLD_HOST = "mail2world.com";
        public const string MAIL2WORLD_ID = "@mail2world.com";
        public const string MAILRU_HOST = "imap.mail.ru";
        public const string MAILRU_ID = "@mail.ru";
        public const string MWEB_HOST = "imap.mweb.co.za";
        public const string MWEB_ID = "@mweb.co.za";
        public const string NAMECHEAP_HOST = "mail.privateemail.com";
        public const string NAVER_HOST = "imap.naver.com";
        public const string NAVER_ID = "@naver.com";
        public const string O2PL_HOST = "poczta.o2.pl";
        public const string O2PL_ID = "@o2.pl";
        public const string ONE26_HOST = "imap.126.com";
        public const string ONE26_ID = "@126.com";
        public const string ONE63_HOST = "imap.163.com";
        public const string ONE63_ID = "@163.com";
        public const string ONEAND1_HOST = "imap.1and1.com";
        public const string ONEAND1_ID = "@1and1.com";
        /// <summary>
        /// OUTLOOK_HOST does not sit under the domain that OUTLOOK_ID names, and the same holds for
        /// TELSTRA and WANADOO. So no string rule can derive one value of a pair from the other;
        /// the pairing exists only in the shared name prefix.
        /// </summary>
        public const string OUTLOOK_HOST = "outlook.office365.com";
        public const string OUTLOOK_ID = "@outlook.com";
        public const string QQCOM_HOST = "imap.qq.com";
        public const string QQCOM_ID = "@qq.com";
        public const string RACKSPACE_HOST = "secure.emailsrvr.com";
        public const string RACKSPACE_ID = "@emailsrvr.com";
        public const string REDIFF_HOST = "imap.rediffmail.com";
        public const string REDIFF_ID = "@rediffmail.com";
        public const string SAPO_HOST = "imap.sapo.pt";
        public const string SAPO_ID = "@sapo.pt";
        public const string SHAW_HOST = "imap.shaw.ca";
        public const string SHAW_ID = "@shaw.ca";
        public const string SKY_HOST = "imap.tools.sky.com";
        public const string SKY_ID = "@sky.com";
        public const string STOFA_HOST = "imap.stofanet.dk";
        public const string STOFA_ID = "@stofanet.dk";
        public const string SWISSCOM_HOST = "imaps.bluewin.ch";
        public const string SWISSCOM_ID = "@bluewin.ch";
        public const string TALK21_HOST = "mail.talk21.com";
        public const string TALK21_ID = "@talk21.com";
        public const string TELENET_HOST = "imap.telenet.be";
        public const string TELENET_ID = "@telenet.be";
        public const string TELSTRA_HOST = "imap.telstra.com";
        public const string TELSTRA_ID = "@bigpond.com";
        public const string TELUS_HOST = "imap.telus.net";
        public const string TELUS_ID = "@telus.net";
        public const string TISCALI_HOST = "imap.tiscali.it";
        public const string TISCALI_ID = "@tiscali.it";
        public const string T_ONLINE_HOST = "secureimap.t-online.de";
        public const string T_ONLINE_ID = "@t-online.de";
        public const string VAOL_HOST = "imap.aol.com";
        public const string VAOL_ID = "@verizon.net";
        public const string VIDEOTRON_HOST = "imap.videotron.ca";
        public const string VIDEOTRON_ID = "@videotron.ca";
        public const string VIRGIN_HOST = "imap.virginmedia.com";
        public const string VIRGIN_ID = "@virginmedia.com";
        /// <summary>
        /// VYAHOO_HOST equals YAHOO_HOST; only the domain beside it differs.
        /// </summary>
        public const string VYAHOO_HOST = "imap.mail.yahoo.com";
        public const string VYAHOO_ID = "@verizon.net";
        public const string WANADOO_HOST = "imap.orange.fr";
        public const string WANADOO_ID = "@wanadoo.fr";
        public const string WEB_DE_HOST = "imap.web.de";
        public const string WEB_DE_ID = "@web.de";
        public const string WINDSTREAM_HOST = "imap.windstream.net";
        public const string WINDSTREAM_ID = "@windstream.net";
        public const string YAHOO_HOST = "imap.mail.yahoo.com";
        public const string YAHOO_ID = "@yahoo.com";
        public const string YANDEX_HOST = "imap.yandex.com";
        public const string YANDEX_ID = "@yandex.com";
        public const string YEAH_HOST = "imap.yeah.net";
        public const string YEAH_ID = "@yeah.net";
        public const string ZOHO_HOST = "imap.zoho.com";
        public const string ZOHO_ID = "@zoho.com";

        /// <summary>
        /// The help, support, purchase and IMAP-settings pages all sit under one site. The two
        /// links after them lead to the Yahoo and Yandex services' own help pages.
        /// </summary>
        public const string HELPURL = "https://www.talsatix.com/help";
        public const string SUPPORTURL = "https://www.talsatix.com/support";
        public const string BUYURL = "https://www.talsatix.com/buy";
        public const string IMAPHELPURL = "https://www.talsatix.com/help/imap-settings";
        public const string YAHOO_HELP_LINK = "https://help.yahoo.com/kb/SLN15241.html";
        public const string YANDEX_HELP_LINK = "https://yandex.com/support/id/authorization/app-passwords.html";

        public const string TAB3_TB_HELP_TEXT = "Thunderbird profile not found. Please browse to the Thunderbird \"Local Folders\" folder.";

        /// <summary>
        /// The three edition names differ only in their last word. PRODUCTNAMEDIR and CONFIGFILE
        /// are single values, so every edition gets the same folder name and the same config file
        /// name.
        /// </summary>
        public const string STANDARD_PRODUCTNAME = "Pop3 Backup Standard";
        public const string PRO_PRODUCTNAME = "Pop3 Backup Pro";
        public const string PRODUCTNAMEDEMO = "Pop3 Backup Demo";
        public const string PRODUCTNAMEDIR = "Pop3Backup";
        public const string CONFIGFILE = "Pop3Backup.cfg";

        // The config file's keys are not part of this code (see Security).
        public const string SECURITY_KEY = "";
        public const string ENC_DEC_KEY = "";
    }
}
