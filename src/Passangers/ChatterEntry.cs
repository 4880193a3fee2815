/*
 * Wraps one localized chatter line whose term key records where and when it plays, and reads those
 * settings back by splitting the key. CreateNew adds a key built by ToTerm to the first
 * localization source. The getters parse an existing key into a cached array read by position.
 * Each setter compares with the parsed value and, on change, builds a full key from the new value
 * plus the other current fields, then passes it to UpdateTerm.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityQuery;

namespace Passangers
{
	public class ChatterEntry
	{
		string[] _properties;

		public ChatterEntry(TermData term)
		{
			Term = term;
		}

		public TermData Term { get; private set; }

		public static void CreateNew(int sequenceId, int caseId, int messageId, string fromTerm = null)
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			string scene = SceneControlManager.CurrentSceneId;


			// When fromTerm is given, the new term takes that term's passenger and a copy of its
			// language array; otherwise the role is Random1 and nothing is copied. New keys always
			// carry breakprev False and onevent 0.
			ChatterEntry entry = !fromTerm.IsNullOrEmpty() ? new ChatterEntry(source.GetTermData(fromTerm)) : null;
			string passenger = entry != null ? entry.Passanger : "Random1";

			string term = ToTerm(scene, sequenceId, false, 0, caseId, messageId, passenger);
			TermData termData = source.AddTerm(term);
			if(entry != null)
				termData.Languages = entry.Term.Languages.ToArray();
		}

		public string GetMessage()
		{
			return LocalizationManager.GetTermTranslation(Term.Term);
		}

		public string SceneNumber { get { return Properties[0]; } }

		public int SequenceId
		{
			get { return int.Parse(Properties[1]); }
			set
			{
				if(!SequenceId.Equals(value))
					UpdateSequence(value, BreakPrevious, OnEvent);
			}
		}

		public bool BreakPrevious
		{
			get { return bool.Parse(Properties[2]); }
			set
			{
				if(!BreakPrevious.Equals(value))
					UpdateSequence(SequenceId, value, OnEvent);
			}
		}

		public int OnEvent
		{
			get { return int.Parse(Properties[3]); }
			set
			{
				if(!OnEvent.Equals(value))
					UpdateSequence(SequenceId, BreakPrevious, value);
			}
		}


		public int CaseId
		{
			get { return int.Parse(Properties[4]); }
			set
			{
				if(!CaseId.Equals(value))
					UpdateCase(value, MessageId, Passanger);
			}
		}

		public int MessageId
		{
			get { return int.Parse(Properties[5]); }
			set
			{
				if(!MessageId.Equals(value))
					UpdateCase(CaseId, value, Passanger);
			}
		}

		public string Passanger
		{
			get { return Properties[6]; }
			set
			{
				if(!Passanger.Equals(value))
					UpdateCase(CaseId, MessageId, value);
			}
		}

		public void Remove()
		{
			LocalizationManager.UpdateSources();
			LanguageSource source = LocalizationManager.Sources[0];

			source.RemoveTerm(Term.Term);
		}

		/// <summary>
		/// Splitting
		/// Chatter/5/sequence=01_breakprev=False_onevent=0|case=02_message=03_passanger=Random1 on
		/// '/', '_' and '|', then keeping the text after the last '=', gives Chatter, 5, 01, False,
		/// 0, 02, 03, Random1. Dropping the first item leaves scene at index 0 and passenger at 6.
		/// Scene ids and passenger names must therefore not contain these separators, or the
		/// indices shift.
		/// </summary>
		string[] Properties
		{
			get
			{
				if(_properties == null)
					_properties = Term.Term.Split('/', '_', '|').Select(p => p.Split('=').Last()).Skip(1).ToArray();
				return _properties;
			}
		}

		/// <summary>
		/// Ids are padded to at least two digits, so 7 becomes 07 and 123 stays 123; the bool
		/// prints as True or False, which bool.Parse reads back.
		/// </summary>
		static string ToTerm(string scene, int sequenceId, bool breakPrev, int onEvent, int caseId, int messageId, string passenger)
		{
			string seq = sequenceId.ToString("00");
			string cs = caseId.ToString("00");
			string m = messageId.ToString("00");
			return "Chatter/" + scene + "/sequence=" + seq + "_breakprev=" + breakPrev + "_onevent=" + onEvent + "|case=" + cs + "_message=" + m + "_passanger=" + passenger;
		}

		void UpdateSequence(int sequenceId, bool breakPrevious, int onEvent)
		{
			string term = ToTerm(SceneNumber, sequenceId, breakPrevious, onEvent, CaseId, MessageId, Passanger);
			UpdateTerm(term);
		}

		void UpdateCase(int caseId, int messageId, string passanger)
		{
			string term = ToTerm(SceneNumber, SequenceId, BreakPrevious, OnEvent, caseId, messageId, passanger);
			UpdateTerm(term);
		}

		private void UpdateTerm(string term)
		{

		}
	}
}
