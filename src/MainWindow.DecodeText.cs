/*
 * Rewrites a string in place by one of three routes, each picked by which marker the text holds;
 * markers and replacement pairs are fetched by number from StringTable.Default. If the first
 * marker is present, it is stripped, the last two characters are cut, and the rest is read as
 * Base64-encoded UTF-8. Otherwise a second marker, plus a third one inside it, leads to a long
 * chain of substring swaps. When the second marker is missing, a fourth one leads to a different
 * chain. All exceptions are swallowed, so the caller always gets some string back and no error
 * signal.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32;
using MailBee;
using System.Data.SQLite;
using System.Data;
using Aspose.Email;
using SautinSoft;

namespace PSTConverterWizard
{
	public partial class MainWindow : Form
	{
		/// <summary>
		/// The result is delivered only through the ref parameter, so callers must read their own
		/// variable after the call. A null argument makes the first IndexOf throw; the catch then
		/// leaves the variable null.
		/// </summary>
		private void DecodeText(ref string text)
		{
			// The empty catch discards every exception. That includes FormatException from Base64,
			// ArgumentOutOfRangeException from Substring, and any ArgumentException String.Replace
			// raises for a search string it rejects. In a replace chain, text keeps every swap
			// made before the failing step, because each step assigns text directly.
			try
			{
				// Entries are looked up by numeric id on every use rather than cached; for
				// example, id 45644 is fetched once for the search and again for the removal.
				var strings = StringTable.Default;
				string encoded;
				byte[] bytes;
				// notFound is true when IndexOf returns -1. String.IndexOf(string, int) compares
				// with the current culture, while String.Replace(string, string) compares
				// ordinally. So a marker found here is not guaranteed to match the Replace below
				// character for character.
				bool notFound = text.IndexOf(strings.Get(45644), 0) < 0;
				if (!notFound)
				{
					// Work happens on a copy, so text is only overwritten at the end, after the
					// decode has succeeded; any failure in between leaves the caller's string
					// untouched.
					encoded = text;
					// Replace removes every occurrence of the marker, not just a leading one, so a
					// marker in the middle of the payload is also cut out before decoding.
					encoded = encoded.Replace(strings.Get(45644), "");
					// Drops the final two characters of what remains. For example, a 14-character
					// remainder keeps its first 12. With fewer than two characters left, the
					// length argument is negative, Substring throws, and text stays as it was.
					encoded = encoded.Substring(0, encoded.Length - 2);
					// Throws FormatException when the remainder is not valid Base64, for instance
					// when its length is not a multiple of four. The catch then leaves text
					// unchanged.
					bytes = System.Convert.FromBase64String(encoded);
					// Encoding.UTF8 does not throw on malformed bytes; it substitutes U+FFFD, so a
					// badly formed but valid-Base64 payload still yields a string.
					text = System.Text.Encoding.UTF8.GetString(bytes);
				}
				else
				{
					// Reached only when the Base64 marker is absent; notFound is reused for each
					// later test.
					notFound = text.IndexOf(strings.Get(40448), 0) < 0;
					if (!notFound)
					{
						// Lacks an else branch. Text holding the second marker but not the third
						// is returned unchanged, and the fourth-marker chain below is never tried
						// for it.
						notFound = text.IndexOf(strings.Get(45665), 0) < 0;
						if (!notFound)
						{
							// The third marker is deleted before any swap, so none of the later
							// patterns can match across it.
							text = text.Replace(strings.Get(45665), "");
							// Each step runs on the output of the one before, so what one swap
							// inserts can be matched by a later pattern; reordering steps can
							// change the result. Replace swaps every non-overlapping match,
							// scanning left to right: "aa" in "aaa" matches once.
							text = text.Replace(strings.Get(45668), strings.Get(45677));
							text = text.Replace(strings.Get(45680), strings.Get(45689));
							text = text.Replace(strings.Get(45692), strings.Get(45701));
							text = text.Replace(strings.Get(45704), strings.Get(45713));
							text = text.Replace(strings.Get(45716), strings.Get(45725));
							text = text.Replace(strings.Get(45728), strings.Get(45737));
							text = text.Replace(strings.Get(45740), strings.Get(45749));
							text = text.Replace(strings.Get(45752), strings.Get(45761));
							text = text.Replace(strings.Get(45764), strings.Get(45773));
							text = text.Replace(strings.Get(45776), strings.Get(45785));
							text = text.Replace(strings.Get(45788), strings.Get(45797));
							text = text.Replace(strings.Get(45800), strings.Get(45809));
							// Replacing with an empty string deletes every match; this chain does
							// so here and at the last steps too.
							text = text.Replace(strings.Get(45812), "");
							text = text.Replace(strings.Get(45821), strings.Get(45830));
							text = text.Replace(strings.Get(45833), strings.Get(45842));
							text = text.Replace(strings.Get(45845), strings.Get(45854));
							text = text.Replace(strings.Get(45857), strings.Get(45866));
							text = text.Replace(strings.Get(45869), strings.Get(45878));
							text = text.Replace(strings.Get(45881), strings.Get(45890));
							text = text.Replace(strings.Get(45893), strings.Get(45902));
							text = text.Replace(strings.Get(45905), strings.Get(45914));
							text = text.Replace(strings.Get(45917), strings.Get(45926));
							text = text.Replace(strings.Get(45929), strings.Get(45938));
							text = text.Replace(strings.Get(45941), strings.Get(45950));
							text = text.Replace(strings.Get(45953), strings.Get(45962));
							text = text.Replace(strings.Get(45965), strings.Get(45974));
							text = text.Replace(strings.Get(45977), strings.Get(45986));
							text = text.Replace(strings.Get(45989), strings.Get(45998));
							text = text.Replace(strings.Get(46001), strings.Get(46010));
							text = text.Replace(strings.Get(46013), strings.Get(46022));
							text = text.Replace(strings.Get(46025), strings.Get(46034));
							text = text.Replace(strings.Get(46037), strings.Get(46046));
							text = text.Replace(strings.Get(46049), strings.Get(46058));
							text = text.Replace(strings.Get(46061), strings.Get(46070));
							text = text.Replace(strings.Get(46073), strings.Get(46082));
							text = text.Replace(strings.Get(46085), strings.Get(46094));
							text = text.Replace(strings.Get(46097), strings.Get(46106));
							text = text.Replace(strings.Get(46109), strings.Get(46118));
							text = text.Replace(strings.Get(46121), strings.Get(46130));
							text = text.Replace(strings.Get(46133), strings.Get(46142));
							text = text.Replace(strings.Get(46145), strings.Get(46154));
							text = text.Replace(strings.Get(46157), strings.Get(46166));
							text = text.Replace(strings.Get(46169), strings.Get(46178));
							text = text.Replace(strings.Get(46181), strings.Get(46190));
							text = text.Replace(strings.Get(46193), strings.Get(46202));
							text = text.Replace(strings.Get(46205), strings.Get(46214));
							text = text.Replace(strings.Get(46217), strings.Get(46226));
							text = text.Replace(strings.Get(46229), strings.Get(46238));
							text = text.Replace(strings.Get(46241), strings.Get(46250));
							text = text.Replace(strings.Get(46253), strings.Get(46262));
							text = text.Replace(strings.Get(46265), strings.Get(46274));
							text = text.Replace(strings.Get(46277), strings.Get(46286));
							text = text.Replace(strings.Get(46289), strings.Get(46298));
							text = text.Replace(strings.Get(46301), strings.Get(46310));
							text = text.Replace(strings.Get(46313), "");
							text = text.Replace(strings.Get(46322), strings.Get(46331));
							text = text.Replace(strings.Get(46334), strings.Get(46343));
							text = text.Replace(strings.Get(46346), strings.Get(46355));
							text = text.Replace(strings.Get(46358), strings.Get(46367));
							text = text.Replace(strings.Get(46370), strings.Get(46379));
							text = text.Replace(strings.Get(46382), strings.Get(46391));
							text = text.Replace(strings.Get(46394), strings.Get(46403));
							text = text.Replace(strings.Get(46406), strings.Get(46415));
							text = text.Replace(strings.Get(46418), strings.Get(46427));
							text = text.Replace(strings.Get(46430), strings.Get(46439));
							text = text.Replace(strings.Get(46442), strings.Get(46451));
							text = text.Replace(strings.Get(46454), strings.Get(46463));
							text = text.Replace(strings.Get(46466), strings.Get(46475));
							text = text.Replace(strings.Get(46478), strings.Get(46487));
							text = text.Replace(strings.Get(46490), strings.Get(46499));
							text = text.Replace(strings.Get(46502), strings.Get(46511));
							text = text.Replace(strings.Get(46514), strings.Get(46523));
							text = text.Replace(strings.Get(46526), strings.Get(46535));
							text = text.Replace(strings.Get(46538), strings.Get(46547));
							text = text.Replace(strings.Get(46550), strings.Get(46559));
							text = text.Replace(strings.Get(46562), strings.Get(46571));
							text = text.Replace(strings.Get(46574), strings.Get(46583));
							text = text.Replace(strings.Get(46586), strings.Get(46595));
							text = text.Replace(strings.Get(46598), strings.Get(46607));
							text = text.Replace(strings.Get(46610), strings.Get(46619));
							text = text.Replace(strings.Get(46622), strings.Get(46631));
							text = text.Replace(strings.Get(46634), strings.Get(46643));
							text = text.Replace(strings.Get(46646), strings.Get(46655));
							text = text.Replace(strings.Get(46658), strings.Get(46667));
							text = text.Replace(strings.Get(46670), strings.Get(46679));
							text = text.Replace(strings.Get(46682), strings.Get(46691));
							text = text.Replace(strings.Get(46694), strings.Get(46703));
							text = text.Replace(strings.Get(46706), strings.Get(46715));
							text = text.Replace(strings.Get(46718), strings.Get(46727));
							text = text.Replace(strings.Get(46730), strings.Get(46739));
							text = text.Replace(strings.Get(46742), strings.Get(46751));
							text = text.Replace(strings.Get(46754), strings.Get(46763));
							text = text.Replace(strings.Get(46766), strings.Get(46775));
							text = text.Replace(strings.Get(46778), strings.Get(46787));
							text = text.Replace(strings.Get(46790), strings.Get(46799));
							// Deletion pair: the entries fetched by ids 46802 and 46821 are both
							// removed outright just before the final swap.
							text = text.Replace(strings.Get(46802), "");
							text = text.Replace(strings.Get(46821), "");
							// Last step of this chain, taking its pair from a separate range of
							// ids (21212, 21218) rather than the 45xxx–46xxx run used above.
							text = text.Replace(strings.Get(21212), strings.Get(21218));
						}
					}
					else
					{
						// Text that holds this marker anywhere, at index 0 too, takes this path.
						notFound = text.IndexOf(strings.Get(25726), 0) < 0;
						if (!notFound)
						{
							// Most targets in this chain reuse entries that the first chain writes
							// (46250, 46262, 46274 and onward). So the two chains map different
							// source strings onto a shared set of outputs. Id 46821, used as a
							// target here, is one the first chain deletes.
							text = text.Replace(strings.Get(46824), strings.Get(46821));
							text = text.Replace(strings.Get(46835), strings.Get(46250));
							text = text.Replace(strings.Get(46846), strings.Get(46262));
							text = text.Replace(strings.Get(46857), strings.Get(46274));
							text = text.Replace(strings.Get(46868), strings.Get(46286));
							text = text.Replace(strings.Get(46879), strings.Get(46298));
							text = text.Replace(strings.Get(46890), strings.Get(46310));
							text = text.Replace(strings.Get(46901), strings.Get(46331));
							text = text.Replace(strings.Get(46912), strings.Get(46343));
							text = text.Replace(strings.Get(46923), strings.Get(46355));
							text = text.Replace(strings.Get(46934), strings.Get(46367));
							text = text.Replace(strings.Get(46945), strings.Get(46379));
							// First of several deletions scattered through this chain; each
							// removes every match of its looked-up string.
							text = text.Replace(strings.Get(46956), "");
							text = text.Replace(strings.Get(46967), strings.Get(46427));
							text = text.Replace(strings.Get(46978), strings.Get(46439));
							text = text.Replace(strings.Get(46989), strings.Get(46451));
							text = text.Replace(strings.Get(47000), strings.Get(46463));
							text = text.Replace(strings.Get(47011), strings.Get(46475));
							text = text.Replace(strings.Get(47022), strings.Get(46487));
							text = text.Replace(strings.Get(47033), "");
							text = text.Replace(strings.Get(47044), strings.Get(46511));
							text = text.Replace(strings.Get(47055), strings.Get(46523));
							text = text.Replace(strings.Get(47066), strings.Get(46535));
							text = text.Replace(strings.Get(47077), strings.Get(46547));
							text = text.Replace(strings.Get(47088), strings.Get(46559));
							text = text.Replace(strings.Get(47099), strings.Get(46571));
							text = text.Replace(strings.Get(47110), strings.Get(46583));
							text = text.Replace(strings.Get(47121), strings.Get(46595));
							text = text.Replace(strings.Get(47132), strings.Get(46607));
							text = text.Replace(strings.Get(47143), strings.Get(46821));
							text = text.Replace(strings.Get(47154), strings.Get(46631));
							text = text.Replace(strings.Get(47165), strings.Get(46643));
							text = text.Replace(strings.Get(47176), strings.Get(46655));
							text = text.Replace(strings.Get(47187), strings.Get(46667));
							text = text.Replace(strings.Get(47198), strings.Get(46679));
							text = text.Replace(strings.Get(47209), strings.Get(46691));
							text = text.Replace(strings.Get(47220), "");
							text = text.Replace(strings.Get(47231), strings.Get(46715));
							text = text.Replace(strings.Get(47242), strings.Get(46727));
							text = text.Replace(strings.Get(47253), strings.Get(46739));
							text = text.Replace(strings.Get(47264), strings.Get(46751));
							text = text.Replace(strings.Get(47275), strings.Get(46763));
							text = text.Replace(strings.Get(47286), strings.Get(46799));
							// A run of consecutive deletions follows, broken only by swaps to ids
							// 45785, 21215 and 45974.
							text = text.Replace(strings.Get(47297), "");
							text = text.Replace(strings.Get(47308), "");
							text = text.Replace(strings.Get(47319), "");
							text = text.Replace(strings.Get(47330), "");
							text = text.Replace(strings.Get(47341), "");
							text = text.Replace(strings.Get(47352), "");
							text = text.Replace(strings.Get(47363), "");
							text = text.Replace(strings.Get(47374), strings.Get(45785));
							text = text.Replace(strings.Get(47385), "");
							text = text.Replace(strings.Get(47396), "");
							text = text.Replace(strings.Get(47407), strings.Get(21215));
							text = text.Replace(strings.Get(47418), "");
							text = text.Replace(strings.Get(47429), "");
							text = text.Replace(strings.Get(47440), "");
							text = text.Replace(strings.Get(47451), "");
							text = text.Replace(strings.Get(47462), "");
							text = text.Replace(strings.Get(47473), "");
							text = text.Replace(strings.Get(47484), "");
							text = text.Replace(strings.Get(47495), "");
							text = text.Replace(strings.Get(47506), "");
							text = text.Replace(strings.Get(47517), strings.Get(45974));
							text = text.Replace(strings.Get(47528), "");
							text = text.Replace(strings.Get(47539), "");
							text = text.Replace(strings.Get(47550), "");
							// From here the targets come from other ranges of the table (3783,
							// 21212, 25514 and others) instead of the ids the first chain writes.
							text = text.Replace(strings.Get(47561), strings.Get(47572));
							text = text.Replace(strings.Get(47575), strings.Get(3783));
							text = text.Replace(strings.Get(47586), strings.Get(47597));
							text = text.Replace(strings.Get(47600), strings.Get(47611));
							text = text.Replace(strings.Get(47614), strings.Get(21212));
							text = text.Replace(strings.Get(47625), strings.Get(47636));
							text = text.Replace(strings.Get(47641), strings.Get(47652));
							text = text.Replace(strings.Get(47655), strings.Get(25514));
							text = text.Replace(strings.Get(47666), strings.Get(47677));
							text = text.Replace(strings.Get(47680), strings.Get(47691));
							text = text.Replace(strings.Get(47694), strings.Get(47705));
							// The target is the same entry tested at the top of this branch, and
							// the step at id 47752 writes the first chain's third marker. Output
							// of this chain can therefore hold route markers, so calling
							// DecodeText again on it may take another route.
							text = text.Replace(strings.Get(47708), strings.Get(25726));
							text = text.Replace(strings.Get(47719), strings.Get(28082));
							text = text.Replace(strings.Get(47730), strings.Get(25520));
							text = text.Replace(strings.Get(47741), strings.Get(25826));
							text = text.Replace(strings.Get(47752), strings.Get(45665));
							text = text.Replace(strings.Get(47763), strings.Get(25673));
							text = text.Replace(strings.Get(47774), strings.Get(43683));
							text = text.Replace(strings.Get(47785), strings.Get(47796));
							text = text.Replace(strings.Get(47799), strings.Get(43686));
							// Final deletion; after it the method returns with text holding every
							// swap made in this chain.
							text = text.Replace(strings.Get(47810), "");
						}
					}
				}
			}
			catch
			{
			}
		}
	}
}
