/*
 * Wraps a localized event reaction line whose key has the form Chatter/Events/Type_Identity_NN.
 * The getters read the event type, the passenger identity and the numeric id back by splitting the
 * key on '/' and '_', so enum names must not contain '_'.
 */
using System;
using System.Linq;
using I2.Loc;

namespace Passangers
{
	public class ChatterEventEntry
	{
		public ChatterEventEntry(TermData term)
		{
			Term = term;
		}

		public string GetMessage()
		{
			return LocalizationManager.GetTermTranslation(Term.Term);
		}

		public TermData Term { get; private set; }

		public static void CreateNew(ChatterEventType eventType)
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			ChatterEventEntry[] entries = ChatterManager.GetAllEventEntries();

			// Takes the highest id among existing event terms and adds one, so ids 01 and 03 give
			// 04; with no entries newId is 1 and the new term gets 02. New terms always start with
			// identity None.
			int newId = (entries == null || entries.Length == 0) ? 1 : entries.Select(e => GetId(e.Term.Term)).Max();
			string term = ToTerm(eventType, PassangerIdentity.None, (newId + 1));
			source.AddTerm(term);
		}

		static string ToTerm(ChatterEventType eventType, PassangerIdentity identity, int id)
		{
			return "Chatter/Events/" + eventType + "_" + identity + "_" + id.ToString("00");
		}

		public void Remove()
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			source.RemoveTerm(Term.Term);
		}

		public ChatterEventType EventType
		{
			get { return (ChatterEventType) Enum.Parse(typeof(ChatterEventType), Term.Term.Split('/', '_')[2]); }
			set
			{
				if(EventType != value)
					UpdateTerm(value, Identity);
			}
		}

		public PassangerIdentity Identity
		{
			get { return (PassangerIdentity) Enum.Parse(typeof(PassangerIdentity), Term.Term.Split('/', '_')[3]); }
			set
			{
				if(Identity != value)
					UpdateTerm(EventType, value);
			}
		}

		static int GetId(string term)
		{
			return int.Parse(term.Split('_').Last());
		}

		void UpdateTerm(ChatterEventType eventType, PassangerIdentity identity)
		{

		}
	}
}
