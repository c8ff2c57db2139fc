/*
 * Handles arrays of SaveSlotInfo, reusing the already constructed
 * ES3UserType_SaveSlotInfo.Instance for each element.
 */
namespace ES3Types
{
	public class ES3UserType_SaveSlotInfoArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SaveSlotInfoArray() : base(typeof(global::SaveSlotInfo[]), ES3UserType_SaveSlotInfo.Instance)
		{
			Instance = this;
		}
	}
}
