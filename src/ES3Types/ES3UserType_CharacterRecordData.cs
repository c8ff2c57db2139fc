/*
 * Saves and loads CharacterRecordData objects through Easy Save 3 by reflecting over the seventeen
 * private fields named in ES3Properties, and supplies an array serializer that reuses this element
 * serializer. WriteObject emits the fields in the listed order. ReadObject instead walks whatever
 * property names the saved data holds, so stored order does not matter. The ReadObject overload
 * that takes only a reader builds a fresh object and hands it to the overload that fills an
 * existing one.
 */
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"_uid", "_uName", "_stateInGame", "_resurrectionCoolDown", "_timeLeftToResurrection", "_attrScore", "_favorScore", "_clearedUnitHpnStep", "_varUnitHpnType", "_doubtValue", "_unlockPsStep", "_isSpawned", "_visitCount", "_battleCount", "_death_Battle", "_death_Lightning", "_spentGold"})]
	public class ES3UserType_CharacterRecordData : ES3ObjectType
	{
		// Set by the constructor, so it stays null until this type has been constructed; the array
		// serializer at the end of the file reads it.
		public static ES3Type Instance = null;

		public ES3UserType_CharacterRecordData() : base(typeof(global::CharacterRecordData))
		{ Instance = this; priority = 1; }


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::CharacterRecordData)obj;
			
			// Each string must match a private field on CharacterRecordData exactly, since the
			// field is found by name. Renaming a field means changing this string, its case label
			// in ReadObject and its ES3Properties entry together.
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_uName", instance);
			writer.WritePrivateField("_stateInGame", instance);
			writer.WritePrivateField("_resurrectionCoolDown", instance);
			writer.WritePrivateField("_timeLeftToResurrection", instance);
			writer.WritePrivateField("_attrScore", instance);
			writer.WritePrivateField("_favorScore", instance);
			writer.WritePrivateField("_clearedUnitHpnStep", instance);
			writer.WritePrivateField("_varUnitHpnType", instance);
			writer.WritePrivateField("_doubtValue", instance);
			writer.WritePrivateField("_unlockPsStep", instance);
			writer.WritePrivateField("_isSpawned", instance);
			writer.WritePrivateField("_visitCount", instance);
			writer.WritePrivateField("_battleCount", instance);
			writer.WritePrivateField("_death_Battle", instance);
			writer.WritePrivateField("_death_Lightning", instance);
			writer.WritePrivateField("_spentGold", instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::CharacterRecordData)obj;
			// Only names present in the data are visited, so a field absent from an older save
			// keeps whatever value the object already holds.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_uid":
						// Each Read names the stored value's type. Changing a field's type, for
						// example _uid from int to long, means changing this type argument as
						// well.
						instance = reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_uName":
						instance = reader.SetPrivateField("_uName", reader.Read<System.String>(), instance);
						break;
					case "_stateInGame":
						instance = reader.SetPrivateField("_stateInGame", reader.Read<global::CharStateOnDB>(), instance);
						break;
					case "_resurrectionCoolDown":
						// Most counters and scores here are read as sbyte, so their stored values
						// lie between -128 and 127.
						instance = reader.SetPrivateField("_resurrectionCoolDown", reader.Read<System.SByte>(), instance);
						break;
					case "_timeLeftToResurrection":
						instance = reader.SetPrivateField("_timeLeftToResurrection", reader.Read<System.SByte>(), instance);
						break;
					case "_attrScore":
						instance = reader.SetPrivateField("_attrScore", reader.Read<System.SByte>(), instance);
						break;
					case "_favorScore":
						instance = reader.SetPrivateField("_favorScore", reader.Read<System.SByte>(), instance);
						break;
					case "_clearedUnitHpnStep":
						instance = reader.SetPrivateField("_clearedUnitHpnStep", reader.Read<System.SByte>(), instance);
						break;
					case "_varUnitHpnType":
						// _varUnitHpnType is the only array field and is read back as a whole
						// sbyte array.
						instance = reader.SetPrivateField("_varUnitHpnType", reader.Read<System.SByte[]>(), instance);
						break;
					case "_doubtValue":
						instance = reader.SetPrivateField("_doubtValue", reader.Read<System.SByte>(), instance);
						break;
					case "_unlockPsStep":
						instance = reader.SetPrivateField("_unlockPsStep", reader.Read<System.SByte>(), instance);
						break;
					case "_isSpawned":
						instance = reader.SetPrivateField("_isSpawned", reader.Read<System.Boolean>(), instance);
						break;
					case "_visitCount":
						instance = reader.SetPrivateField("_visitCount", reader.Read<System.SByte>(), instance);
						break;
					case "_battleCount":
						instance = reader.SetPrivateField("_battleCount", reader.Read<System.SByte>(), instance);
						break;
					case "_death_Battle":
						instance = reader.SetPrivateField("_death_Battle", reader.Read<System.SByte>(), instance);
						break;
					case "_death_Lightning":
						instance = reader.SetPrivateField("_death_Lightning", reader.Read<System.SByte>(), instance);
						break;
					case "_spentGold":
						instance = reader.SetPrivateField("_spentGold", reader.Read<System.Int32>(), instance);
						break;
					default:
						// Unknown names, such as a field still present in an old save but no
						// longer listed here, are skipped so the rest of the object still loads.
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Needs a parameterless constructor; its values are then overwritten only where the
			// data has a matching name.
			var instance = new global::CharacterRecordData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_CharacterRecordDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Reads ES3UserType_CharacterRecordData.Instance at construction, so that serializer must
		/// be constructed first or a null element serializer is passed.
		/// </summary>
		public ES3UserType_CharacterRecordDataArray() : base(typeof(global::CharacterRecordData[]), ES3UserType_CharacterRecordData.Instance)
		{
			Instance = this;
		}
	}
}
