/*
 * Serializes the main RecordData save object for Easy Save 3 and pairs it with an array
 * serializer. Unlike the private-field serializers in the other files, it reads and writes
 * RecordData's members directly and names a serializer for each one. Scalars use the built-in int,
 * bool, sbyte and enum types, the theme uses ES3UserType_ThemeInfo, and arrays, lists,
 * dictionaries and other custom classes use serializers fetched or created through ES3TypeMgr. All
 * 38 listed properties are written on save. On load the stored names drive a switch, so order is
 * free and unknown names are skipped.
 */
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"curVerInfo", "curThemeNum", "curThemeInfo", "themeProgressInfos", "curDifficulty", "countEventValues", "isNewGame", "isSaveClearData", "testWeekNum", "wispNum", "goldSum", "gold", "goldForSara", "abilityOperSum", "abilityServSum", "abilityFoodSum", "token_MOU", "token_SEA", "token_ALL", "fame_MOU", "intFameTier_MOU", "fame_SEA", "intFameTier_SEA", "fameSum_MOU", "doubt_MOU", "fameSum_SEA", "doubt_SEA", "characters", "tileLvStatesOfSpace", "purchaseInfoOnSpaces", "lockedMoveSkillUNames", "lockedBattleSkillUNames", "equippedMoveSkillUNames", "equippedBattleSkillUNames", "innEventFlags", "colGalleryFlags", "colMementoFlags", "isNewWeekInitForLobby"})]
	public class ES3UserType_RecordData : ES3ObjectType
	{
		// Assigned in the constructor; the array serializer at the end of the file takes its
		// element serializer from here.
		public static ES3Type Instance = null;

		public ES3UserType_RecordData() : base(typeof(global::RecordData))
		{ Instance = this; priority = 1; }


		// The name written for each member is the key ReadObject switches on. Every string must
		// stay identical to its case label and its ES3Properties entry; otherwise the value is
		// skipped on load and the member keeps its default.
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::RecordData)obj;
			
			// GetOrCreateES3Type is called on every save and returns the serializer registered for
			// the given type, building one if none exists yet.
			writer.WriteProperty("curVerInfo", instance.curVerInfo, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::VerInfoMigration), true));
			writer.WriteProperty("curThemeNum", instance.curThemeNum, ES3Type_int.Instance);
			// Uses ES3UserType_ThemeInfo.Instance directly, so that serializer must already be
			// constructed whenever a RecordData is saved or loaded.
			writer.WriteProperty("curThemeInfo", instance.curThemeInfo, ES3UserType_ThemeInfo.Instance);
			writer.WriteProperty("themeProgressInfos", instance.themeProgressInfos, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::ThemeProgressInfo[]), true));
			// curDifficulty goes through the generic enum serializer and is read back as
			// DifficultyType.
			writer.WriteProperty("curDifficulty", instance.curDifficulty, ES3Type_enum.Instance);
			writer.WriteProperty("countEventValues", instance.countEventValues, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::CountEventValues), true));
			writer.WriteProperty("isNewGame", instance.isNewGame, ES3Type_bool.Instance);
			writer.WriteProperty("isSaveClearData", instance.isSaveClearData, ES3Type_bool.Instance);
			writer.WriteProperty("testWeekNum", instance.testWeekNum, ES3Type_int.Instance);
			writer.WriteProperty("wispNum", instance.wispNum, ES3Type_int.Instance);
			writer.WriteProperty("goldSum", instance.goldSum, ES3Type_int.Instance);
			writer.WriteProperty("gold", instance.gold, ES3Type_int.Instance);
			writer.WriteProperty("goldForSara", instance.goldForSara, ES3Type_int.Instance);
			writer.WriteProperty("abilityOperSum", instance.abilityOperSum, ES3Type_int.Instance);
			writer.WriteProperty("abilityServSum", instance.abilityServSum, ES3Type_int.Instance);
			writer.WriteProperty("abilityFoodSum", instance.abilityFoodSum, ES3Type_int.Instance);
			writer.WriteProperty("token_MOU", instance.token_MOU, ES3Type_int.Instance);
			writer.WriteProperty("token_SEA", instance.token_SEA, ES3Type_int.Instance);
			writer.WriteProperty("token_ALL", instance.token_ALL, ES3Type_int.Instance);
			writer.WriteProperty("fame_MOU", instance.fame_MOU, ES3Type_int.Instance);
			// The two fame tiers are the only sbyte members, so they hold -128 to 127; their reads
			// also use ES3Type_sbyte.
			writer.WriteProperty("intFameTier_MOU", instance.intFameTier_MOU, ES3Type_sbyte.Instance);
			writer.WriteProperty("fame_SEA", instance.fame_SEA, ES3Type_int.Instance);
			writer.WriteProperty("intFameTier_SEA", instance.intFameTier_SEA, ES3Type_sbyte.Instance);
			writer.WriteProperty("fameSum_MOU", instance.fameSum_MOU, ES3Type_int.Instance);
			writer.WriteProperty("doubt_MOU", instance.doubt_MOU, ES3Type_int.Instance);
			writer.WriteProperty("fameSum_SEA", instance.fameSum_SEA, ES3Type_int.Instance);
			writer.WriteProperty("doubt_SEA", instance.doubt_SEA, ES3Type_int.Instance);
			// characters is a list of CharacterRecordData, so each element goes through the
			// serializer registered for that type and is stored nested inside this object.
			writer.WriteProperty("characters", instance.characters, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::CharacterRecordData>), true));
			writer.WriteProperty("tileLvStatesOfSpace", instance.tileLvStatesOfSpace, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::TileSpaceLvState[]), true));
			// purchaseInfoOnSpaces maps a string key to a ValueTuple of two sbyte values. The read
			// below must name exactly the same closed dictionary type.
			writer.WriteProperty("purchaseInfoOnSpaces", instance.purchaseInfoOnSpaces, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.String, System.ValueTuple<System.SByte, System.SByte> >), true));
			writer.WriteProperty("lockedMoveSkillUNames", instance.lockedMoveSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("lockedBattleSkillUNames", instance.lockedBattleSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("equippedMoveSkillUNames", instance.equippedMoveSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("equippedBattleSkillUNames", instance.equippedBattleSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("innEventFlags", instance.innEventFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.String, System.Boolean>), true));
			// The gallery and memento flags are keyed by int, while innEventFlags above is keyed
			// by string.
			writer.WriteProperty("colGalleryFlags", instance.colGalleryFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.Int32, System.Boolean>), true));
			writer.WriteProperty("colMementoFlags", instance.colMementoFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.Int32, System.Boolean>), true));
			writer.WriteProperty("isNewWeekInitForLobby", instance.isNewWeekInitForLobby, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::RecordData)obj;
			// Each case consumes exactly one value. A case that reads nothing would leave the
			// reader positioned on that value before the next property name.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "curVerInfo":
						// No serializer is passed on this and the other collection reads, so the
						// reader resolves one from the type argument. The write path fetched it
						// through ES3TypeMgr instead.
						instance.curVerInfo = reader.Read<global::VerInfoMigration>();
						break;
					case "curThemeNum":
						// Scalar reads pass the same built-in serializer used when writing, so the
						// stored form and the read form agree.
						instance.curThemeNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "curThemeInfo":
						instance.curThemeInfo = reader.Read<global::ThemeInfo>(ES3UserType_ThemeInfo.Instance);
						break;
					case "themeProgressInfos":
						instance.themeProgressInfos = reader.Read<global::ThemeProgressInfo[]>();
						break;
					case "curDifficulty":
						instance.curDifficulty = reader.Read<global::DifficultyType>(ES3Type_enum.Instance);
						break;
					case "countEventValues":
						instance.countEventValues = reader.Read<global::CountEventValues>();
						break;
					case "isNewGame":
						instance.isNewGame = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isSaveClearData":
						instance.isSaveClearData = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "testWeekNum":
						instance.testWeekNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "wispNum":
						instance.wispNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "goldSum":
						instance.goldSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "gold":
						instance.gold = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "goldForSara":
						instance.goldForSara = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityOperSum":
						instance.abilityOperSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityServSum":
						instance.abilityServSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityFoodSum":
						instance.abilityFoodSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_MOU":
						instance.token_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_SEA":
						instance.token_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_ALL":
						instance.token_ALL = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "fame_MOU":
						instance.fame_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "intFameTier_MOU":
						// Reads back the sbyte written with ES3Type_sbyte; reading it as int would
						// not match the member's type.
						instance.intFameTier_MOU = reader.Read<System.SByte>(ES3Type_sbyte.Instance);
						break;
					case "fame_SEA":
						instance.fame_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "intFameTier_SEA":
						instance.intFameTier_SEA = reader.Read<System.SByte>(ES3Type_sbyte.Instance);
						break;
					case "fameSum_MOU":
						instance.fameSum_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "doubt_MOU":
						instance.doubt_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "fameSum_SEA":
						instance.fameSum_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "doubt_SEA":
						instance.doubt_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "characters":
						// Assigning replaces the whole list, so any list the RecordData
						// constructor created is discarded whenever the save holds this property.
						instance.characters = reader.Read<System.Collections.Generic.List<global::CharacterRecordData>>();
						break;
					case "tileLvStatesOfSpace":
						instance.tileLvStatesOfSpace = reader.Read<global::TileSpaceLvState[]>();
						break;
					case "purchaseInfoOnSpaces":
						instance.purchaseInfoOnSpaces = reader.Read<System.Collections.Generic.Dictionary<System.String, System.ValueTuple<System.SByte, System.SByte> >>();
						break;
					case "lockedMoveSkillUNames":
						instance.lockedMoveSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "lockedBattleSkillUNames":
						instance.lockedBattleSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "equippedMoveSkillUNames":
						instance.equippedMoveSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "equippedBattleSkillUNames":
						instance.equippedBattleSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "innEventFlags":
						instance.innEventFlags = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Boolean>>();
						break;
					case "colGalleryFlags":
						instance.colGalleryFlags = reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>();
						break;
					case "colMementoFlags":
						instance.colMementoFlags = reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>();
						break;
					case "isNewWeekInitForLobby":
						instance.isNewWeekInitForLobby = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Skipping keeps loading going when a save holds a name no longer listed,
						// such as a member removed from RecordData.
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// A new RecordData is built first. Members the save lacks, for example one added after
			// the file was written, keep the values this constructor gives them.
			var instance = new global::RecordData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_RecordDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Reads ES3UserType_RecordData.Instance at construction, so that serializer must be
		/// constructed first or a null element serializer is passed.
		/// </summary>
		public ES3UserType_RecordDataArray() : base(typeof(global::RecordData[]), ES3UserType_RecordData.Instance)
		{
			Instance = this;
		}
	}
}
