/*
 * Saves and loads a RecordDataManager through Easy Save 3 by reflecting over its two private
 * fields. _recordData holds a whole RecordData, written and read as a nested object. _testStageNum
 * is a plain int. An array serializer over the same element serializer follows.
 */
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"_recordData", "_testStageNum"})]
	public class ES3UserType_RecordDataManager : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_RecordDataManager() : base(typeof(global::RecordDataManager))
		{ Instance = this; priority = 1; }


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::RecordDataManager)obj;
			
			writer.WritePrivateField("_recordData", instance);
			writer.WritePrivateField("_testStageNum", instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::RecordDataManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_recordData":
						// No serializer is named here, so the reader picks the one registered for
						// RecordData. That nested object's own property names are matched
						// separately from this switch.
						instance = reader.SetPrivateField("_recordData", reader.Read<global::RecordData>(), instance);
						break;
					case "_testStageNum":
						instance = reader.SetPrivateField("_testStageNum", reader.Read<System.Int32>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new global::RecordDataManager();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_RecordDataManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_RecordDataManagerArray() : base(typeof(global::RecordDataManager[]), ES3UserType_RecordDataManager.Instance)
		{
			Instance = this;
		}
	}
}
