/*
 * Persists a MonthlyGoal through Easy Save 3 by reflecting over four private fields: an int id,
 * two enum states and a string. Writing follows the listed order, while reading matches each
 * stored name and skips any name it does not recognise. An array serializer built on the same
 * element serializer follows.
 */
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"_uid", "_state", "_mgCondState", "_curValueForCheck_Sum"})]
	public class ES3UserType_MonthlyGoal : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_MonthlyGoal() : base(typeof(global::MonthlyGoal))
		{ Instance = this; priority = 1; }


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::MonthlyGoal)obj;
			
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_state", instance);
			writer.WritePrivateField("_mgCondState", instance);
			writer.WritePrivateField("_curValueForCheck_Sum", instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::MonthlyGoal)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_uid":
						instance = reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_state":
						instance = reader.SetPrivateField("_state", reader.Read<global::MgState>(), instance);
						break;
					case "_mgCondState":
						instance = reader.SetPrivateField("_mgCondState", reader.Read<global::MgCondState>(), instance);
						break;
					case "_curValueForCheck_Sum":
						// _curValueForCheck_Sum is stored and restored as a string, not as a
						// number.
						instance = reader.SetPrivateField("_curValueForCheck_Sum", reader.Read<System.String>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new global::MonthlyGoal();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_MonthlyGoalArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Needs ES3UserType_MonthlyGoal constructed beforehand, since its Instance is read here as
		/// the element serializer.
		/// </summary>
		public ES3UserType_MonthlyGoalArray() : base(typeof(global::MonthlyGoal[]), ES3UserType_MonthlyGoal.Instance)
		{
			Instance = this;
		}
	}
}
