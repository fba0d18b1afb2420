/*
 * Fills a set of mail account settings (host, username, password, IMAP and SMTP ports,
 * authentication, connection security) from one of seven presets, chosen by the form's
 * intConvertOnlyNewerIndex field. Each value is read from StringTable by a fixed numeric key, and
 * the results reach the caller through ref parameters rather than a return value.
 */
using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
                /// <summary>
                /// Callers should initialise every argument before the call, because any value a
                /// preset does not assign is handed back unchanged.
                /// </summary>
                private void GetAccountKeyValues(ref string host, ref string username, ref string password, 
                                         ref string portIMAP, ref string portSMTP, ref string authentication, ref string connectionSecurity)
        {
            // Only indexes 0 to 6 are handled, and there is no default branch; any other value,
            // such as -1, returns all seven arguments untouched.
            switch (this.intConvertOnlyNewerIndex)
            {
                // Only preset 0 assigns portSMTP.
                case 0:
                    host = StringTable.Get(24799);
                    username = StringTable.Get(24834);
                    password = StringTable.Get(24855);
                    portIMAP = StringTable.Get(24878);
                    portSMTP = StringTable.Get(24897);
                    authentication = StringTable.Get(30765);
                    connectionSecurity = StringTable.Get(30778);
                    break;
                // Presets 1 to 6 leave portSMTP as passed in, so an SMTP port set by an earlier
                // call carries over.
                case 1:
                    host = StringTable.Get(24928);
                    username = StringTable.Get(24965);
                    password = StringTable.Get(25002);
                    portIMAP = StringTable.Get(25029);
                    authentication = StringTable.Get(30809);
                    connectionSecurity = StringTable.Get(30830);
                    break;
                case 2:
                    host = StringTable.Get(25050);
                    username = StringTable.Get(25085);
                    password = StringTable.Get(25108);
                    portIMAP = StringTable.Get(25131);
                    authentication = StringTable.Get(30847);
                    connectionSecurity = StringTable.Get(30864);
                    break;
                case 3:
                    host = StringTable.Get(25148);
                    username = StringTable.Get(25189);
                    password = StringTable.Get(25226);
                    portIMAP = StringTable.Get(25261);
                    authentication = StringTable.Get(30881);
                    connectionSecurity = StringTable.Get(30902);
                    break;
                case 4:
                    host = StringTable.Get(25278);
                    username = StringTable.Get(25301);
                    password = StringTable.Get(25314);
                    portIMAP = StringTable.Get(25327);
                    // Presets 2, 4 and 5 share the same authentication key, and presets 4 and 5
                    // also share a connection security key.
                    authentication = StringTable.Get(30847);
                    connectionSecurity = StringTable.Get(30921);
                    break;
                case 5:
                    host = StringTable.Get(30940);
                    username = StringTable.Get(30977);
                    password = StringTable.Get(30992);
                    portIMAP = StringTable.Get(31005);
                    authentication = StringTable.Get(30847);
                    connectionSecurity = StringTable.Get(30921);
                    break;
                // Preset 6 reuses preset 3's authentication key but has its own connection
                // security key.
                case 6:
                    host = StringTable.Get(31016);
                    username = StringTable.Get(31031);
                    password = StringTable.Get(31062);
                    portIMAP = StringTable.Get(31093);
                    authentication = StringTable.Get(30881);
                    connectionSecurity = StringTable.Get(31104);
                    break;
            }
        }
    }
}
