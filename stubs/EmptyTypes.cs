// Stand-ins for library and host types that the program only declares as fields and never
// calls: Aspose.Email's contact, Exchange and IMAP client types, Chilkat's and MailBee's IMAP
// clients, and the Lotus Notes (Domino) session and database of the Notes host program. They
// are empty on purpose: nothing in the program uses a member of them.
namespace Aspose.Email.PersonalInfo
{
    public class Contact { }
}

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeMailboxInfo { }

    public class ExchangeFolderInfo { }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public interface IEWSClient { }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient { }
}

namespace Chilkat
{
    public class Imap { }
}

namespace MailBee.ImapMail
{
    public class Imap { }
}

namespace Domino
{
    public class NotesSession { }

    public class NotesDatabase { }
}
