// Stands for I2 Localization's runtime (I2.Loc): terms loaded from I2Languages.tsv next to the assembly.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public class TermData
	{
		public string Term, Description;
		public List<string> Languages = new List<string>();
	}

	public class LanguageSource
	{
		List<string> mLanguages = new List<string>();
		List<TermData> mTerms = new List<TermData>();
		public event Action<LanguageSource> Event_OnSourceUpdateFromGoogle;

		internal static LanguageSource Load(string path)
		{
			LanguageSource s = new LanguageSource();
			string[] lines = File.ReadAllLines(path);
			s.mLanguages.AddRange(lines[0].Split('\t')[2..]);
			foreach (string line in lines[1..])
			{
				if (line.Trim().Length == 0) continue;
				string[] cols = line.Replace("\\n", "\n").Split('\t');
				TermData t = new TermData { Term = cols[0], Description = cols[1] };
				t.Languages.AddRange(cols[2..]);
				s.mTerms.Add(t);
			}
			return s;
		}

		public List<string> GetTermsList() { return mTerms.ConvertAll(t => t.Term); }
		public TermData GetTermData(string term) { return mTerms.Find(t => t.Term == term); }
		public List<string> GetLanguages() { return new List<string>(mLanguages); }

		public string GetTermTranslation(string term)
		{
			int i = mLanguages.IndexOf(LocalizationManager.CurrentLanguage);
			TermData t = GetTermData(term);
			return t == null || i < 0 || i >= t.Languages.Count ? string.Empty : t.Languages[i];
		}

		public void RemoveLanguage(string name)
		{
			int i = mLanguages.IndexOf(name);
			if (i < 0) return;
			mLanguages.RemoveAt(i);
			foreach (TermData t in mTerms) if (i < t.Languages.Count) t.Languages.RemoveAt(i);
		}
	}

	public static class LocalizationManager
	{
		static List<LanguageSource> sources;
		internal static List<Localize> active = new List<Localize>();

		public static List<LanguageSource> Sources
		{
			get
			{
				if (sources == null)
					sources = new List<LanguageSource> { LanguageSource.Load(Path.Combine(AppContext.BaseDirectory, "I2Languages.tsv")) };
				return sources;
			}
		}

		public static List<string> GetAllLanguages() { return Sources[0].GetLanguages(); }

		public static string CurrentLanguage
		{
			get { return PlayerPrefs.GetString("I2 Language", Sources[0].GetLanguages()[0]); }
			set
			{
				if (string.IsNullOrEmpty(value) || value == CurrentLanguage) return;
				PlayerPrefs.SetString("I2 Language", value);
				active.RemoveAll(l => l == null);
				foreach (Localize l in active.ToArray()) l.OnLocalize();
			}
		}
	}

	public class Localize : MonoBehaviour
	{
		public string mTerm, mTermSecondary;

		void OnEnable() { LocalizationManager.active.Add(this); OnLocalize(); }
		void OnDisable() { LocalizationManager.active.Remove(this); }

		public void SetTerm(string primary, string secondary)
		{
			if (primary != null) mTerm = primary;
			if (secondary != null) mTermSecondary = secondary;
			OnLocalize();
		}

		/// <summary>
		/// Only a UILabel on the same object is updated, and the secondary term is kept but never
		/// applied; I2's own Localize also drives other targets, such as TextMesh, and uses the
		/// secondary term for the font.
		/// </summary>
		public void OnLocalize()
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(mTerm)) label.text = LocalizationManager.Sources[0].GetTermTranslation(mTerm);
		}
	}
}
