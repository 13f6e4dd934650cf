/*
 * Holds the address for sending statistics, whether to send them, and the interval between sends.
 */
using Config.Interfaces.Parts;
using System;
using System.Reflection;
using System.Text;

namespace Config.Parts
{
    public class StatSettings : IStatSettings
    {
        public string ServiceSendUri { get; set; }

        public bool NeedOperateWithStat { get; set; }

        public TimeSpan TimeBetweenStatSend { get; set; }

        /// <summary>
        /// Lists every public property as [Name:Value], for example [NeedOperateWithStat:True]; a
        /// null value prints as [Name:].
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                stringBuilder.Append("[" + propertyInfo.Name + ":" + propertyInfo.GetValue(this, null)?.ToString() + "]");
            }
            return stringBuilder.ToString();
        }
    }
}
