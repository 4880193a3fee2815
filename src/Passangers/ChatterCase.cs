/*
 * Groups the chat entries of one case: the case id comes from the first entry, speakers are
 * deduplicated, and GetNextMessage steps through the entries once.
 */
using System.Linq;

namespace Passangers
{
	public class ChatterCase
	{
		public ChatterCase(ChatterEntry[] entries)
		{
			// The array must not be empty, because First() throws on an empty sequence.
			CaseId = entries.First().CaseId;
			Passangers = entries.Select(e => e.Passanger).Distinct().ToArray();
			Messages = entries;
		}

		public int CaseId { get; private set; }
		public string[] Passangers { get; private set; }
		public ChatterEntry[] Messages { get; private set; }

		private int _currentMessageIngex = 0;

		public ChatterEntry GetNextMessage()
		{
			if (_currentMessageIngex >= Messages.Length)
				return null;

			// Once the index passes the last entry, each later call returns null.
			return Messages[_currentMessageIngex++];
		}
	}
}
