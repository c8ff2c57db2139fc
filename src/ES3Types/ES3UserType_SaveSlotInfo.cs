/*
 * Converts SaveSlotInfo objects to and from Easy Save 3 data as five named properties. Write
 * stores curWeek, curWeekTitleKey, timeInfo, isInterimClear and isFreeMode under keys that start
 * with an underscore, each with its matching primitive ES3Type. Read builds a new SaveSlotInfo and
 * fills its fields by matching those same keys, so the key strings in the two methods must stay
 * the same.
 */
using System;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute("_curWeek", "_curWeekTitleKey", "_timeInfo", "_isInterimClear", "_isFreeMode")]
    public class ES3UserType_SaveSlotInfo : ES3Type
    {
        public static ES3Type Instance;

        public ES3UserType_SaveSlotInfo() : base(typeof(SaveSlotInfo))
        {
            // The constructor stores itself in the static Instance, so Instance holds the most
            // recently created object of this type.
            Instance = this;
            priority = 1;
        }


        public override void Write(object obj, ES3Writer writer)
        {
            var instance = (SaveSlotInfo)obj;

            writer.WriteProperty("_curWeek", instance.curWeek, ES3Type_int.Instance);
            writer.WriteProperty("_curWeekTitleKey", instance.curWeekTitleKey, ES3Type_string.Instance);
            writer.WriteProperty("_timeInfo", instance.timeInfo, ES3Type_string.Instance);
            writer.WriteProperty("_isInterimClear", instance.isInterimClear, ES3Type_bool.Instance);
            writer.WriteProperty("_isFreeMode", instance.isFreeMode, ES3Type_bool.Instance);
        }

        public override object Read<T>(ES3Reader reader)
        {
            // Any field missing from the saved data keeps the value that the parameterless
            // constructor gives it.
            var instance = new SaveSlotInfo();
            string propertyName;
            // The loop runs until ReadPropertyName returns null, so the order of keys in the data
            // does not matter.
            while ((propertyName = reader.ReadPropertyName()) != null)
            {
                switch (propertyName)
                {
                    case "_curWeek":
                        instance.curWeek = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;

                    case "_curWeekTitleKey":
                        instance.curWeekTitleKey = reader.Read<System.String>(ES3Type_string.Instance);
                        break;

                    case "_timeInfo":
                        instance.timeInfo = reader.Read<System.String>(ES3Type_string.Instance);
                        break;

                    case "_isInterimClear":
                        instance.isInterimClear = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;

                    case "_isFreeMode":
                        instance.isFreeMode = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;

                    default:
                        // Unknown keys are skipped, so reading goes on with the next property
                        // instead of stopping.
                        reader.Skip();
                        break;
                }
            }

            return instance;
        }
        
    }
}
