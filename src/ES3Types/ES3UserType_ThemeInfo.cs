/*
 * Saves and loads a ThemeInfo through Easy Save 3 by its private fields. WriteObject writes
 * fourteen named fields. The two-argument ReadObject fills an existing object from whichever of
 * those names the save holds, in the order they were saved. The one-argument ReadObject makes a
 * new ThemeInfo and fills it through the other overload. The names in the attribute, in
 * WriteObject and in the read cases are the same fourteen strings, and reading matches on them.
 */
namespace ES3Types
{
	/// <summary>
	/// Preserve keeps Unity's code stripping from removing this class in a build.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"_uid", "_uName", "_themeNo", "_monthNo", "_strTitle", "_weekUNames", "_weeklyNum", "_curDifficultyAtEachWeek", "_monthlyIncomeGoals", "_themeRank", "_occuredQuestInfos", "_curMonthGoals", "_critRanks", "needAutoS"})]
	public class ES3UserType_ThemeInfo : ES3ObjectType
	{
		// ES3UserType_RecordData writes curThemeInfo through this Instance, so it must be set first.
		public static ES3Type Instance = null;

		// The base call ties this serializer to ThemeInfo, and each construction replaces Instance
		// with the newest object.
		public ES3UserType_ThemeInfo() : base(typeof(global::ThemeInfo))
		{ Instance = this; priority = 1; }


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::ThemeInfo)obj;
			
			// A name written here needs a matching case in ReadObject, or on load its value is
			// skipped and the field keeps its default.
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_uName", instance);
			writer.WritePrivateField("_themeNo", instance);
			writer.WritePrivateField("_monthNo", instance);
			writer.WritePrivateField("_strTitle", instance);
			writer.WritePrivateField("_weekUNames", instance);
			writer.WritePrivateField("_weeklyNum", instance);
			writer.WritePrivateField("_curDifficultyAtEachWeek", instance);
			writer.WritePrivateField("_monthlyIncomeGoals", instance);
			writer.WritePrivateField("_themeRank", instance);
			writer.WritePrivateField("_occuredQuestInfos", instance);
			writer.WritePrivateField("_curMonthGoals", instance);
			writer.WritePrivateField("_critRanks", instance);
			writer.WritePrivateField("needAutoS", instance);
		}

		// Each case reads its value with the field's own type; reading it as another type would
		// misread the saved data.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::ThemeInfo)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "_uid":
						// SetPrivateField hands back the instance, and that result is what later
						// cases keep using.
						instance = reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_uName":
						instance = reader.SetPrivateField("_uName", reader.Read<System.String>(), instance);
						break;
					case "_themeNo":
						instance = reader.SetPrivateField("_themeNo", reader.Read<System.Int32>(), instance);
						break;
					case "_monthNo":
						instance = reader.SetPrivateField("_monthNo", reader.Read<System.Int32>(), instance);
						break;
					case "_strTitle":
						instance = reader.SetPrivateField("_strTitle", reader.Read<System.String>(), instance);
						break;
					case "_weekUNames":
						instance = reader.SetPrivateField("_weekUNames", reader.Read<System.String[]>(), instance);
						break;
					case "_weeklyNum":
						instance = reader.SetPrivateField("_weeklyNum", reader.Read<System.Int32>(), instance);
						break;
					case "_curDifficultyAtEachWeek":
						instance = reader.SetPrivateField("_curDifficultyAtEachWeek", reader.Read<global::DifficultyType[]>(), instance);
						break;
					case "_monthlyIncomeGoals":
						// The income goals are a pair of ints, stored as one tuple value.
						instance = reader.SetPrivateField("_monthlyIncomeGoals", reader.Read<System.ValueTuple<System.Int32, System.Int32>>(), instance);
						break;
					case "_themeRank":
						instance = reader.SetPrivateField("_themeRank", reader.Read<global::ThemeRank>(), instance);
						break;
					case "_occuredQuestInfos":
						instance = reader.SetPrivateField("_occuredQuestInfos", reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>(), instance);
						break;
					case "_curMonthGoals":
						instance = reader.SetPrivateField("_curMonthGoals", reader.Read<System.Collections.Generic.List<global::MonthlyGoal>>(), instance);
						break;
					case "_critRanks":
						instance = reader.SetPrivateField("_critRanks", reader.Read<System.Int32[]>(), instance);
						break;
					case "needAutoS":
						instance = reader.SetPrivateField("needAutoS", reader.Read<System.Boolean>(), instance);
						break;
					// A saved name with no case here is skipped, so the reader still reaches the
					// properties after it.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Fields missing from the save keep whatever the new ThemeInfo starts with.
			var instance = new global::ThemeInfo();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}
}
