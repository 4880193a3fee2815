/*
 * Builds one sequence from its entries. Sequence-wide settings come from the first entry, and
 * entries are split into cases by case id in the order they arrive, so message order inside each
 * case follows the input.
 */
using System.Collections.Generic;
using System.Linq;

namespace Passangers
{
	public class ChatterSequence
	{
		public ChatterSequence(ChatterEntry[] entries)
		{
			ChatterEntry first = entries.First();
			SequenceId = first.SequenceId;
			SceneNumber = first.SceneNumber;
			BreakPrevious = first.BreakPrevious;
			OnEvent = first.OnEvent;

			var groups = entries.GroupBy(e => e.CaseId);
			List<ChatterCase> casesList = new List<ChatterCase>();
			foreach(var group in groups)
			{
				casesList.Add(new ChatterCase(group.ToArray()));
			}

			Cases = casesList.ToArray();
		}

		public int SequenceId { get; private set; }
		public string SceneNumber { get; private set; }
		public bool BreakPrevious { get; private set; }
		public int OnEvent { get; private set; }
		public ChatterCase[] Cases { get; private set; }
	}


}
