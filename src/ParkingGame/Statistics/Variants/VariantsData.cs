/*
 * Holds a test variant number with its variant and experiment names, reports them through
 * PluginManager.LogEvent, and stores the number in PlayerPrefs. Stored values are keyed by the
 * experiment name, optionally followed by the scene type's name, so saving and loading must use
 * the same key form.
 */
using UnityEngine;

namespace ParkingGame.Statistics.Variants
{
    public class VariantsData
    {

        public int Variant { get; set; }
        public string VariantName { get; set; }
        public string ExperimentName { get; set; }

        public int GetVar()
        {
            return Variant;
        }

        public string GetVarName()
        {
            return VariantName;
        }

        public string GetExpName()
        {
            return ExperimentName;
        }

        public void SetVariantData(int i, string VarName, string ExpName)
        {
            Variant = i;
            VariantName = VarName;
            ExperimentName = ExpName;
        }

        public void SetVariant(int i)
        {
            Variant = i;
        }

        public void SetVariantName(string Varname)
        {
            VariantName = Varname;
        }

        public void SetExperimentName(string ExpName)
        {
            ExperimentName = ExpName;
        }

        public void SendVariantsData()
        {
            // Logs "Button Clicked: " followed by the experiment name and the variant number.
            LogEvent();
        }

        public void SendVariantsData(SceneType type,string expName, int varInt)
        {
            LogEvent("Button Name: " + expName + " On Scene: " + type + " Variant number: " + varInt);
        }

        public void RandomVariant()
        {
            // Random.Range with ints excludes max, so this sets 0 or 1.
            SetVariant(Random.Range(0, 2));
        }
        /// <summary>
        /// max is exclusive: RandomVariant(0, 3) sets 0, 1 or 2.
        /// </summary>
        public void RandomVariant(int min, int max)
        {
            SetVariant(Random.Range(min, max));
        }

        void LogEvent()
        {
            PluginManager.LogEvent("Button Clicked: " + ExperimentName + " " + Variant);

        }

        public void LogEvent(string info)
        {
            PluginManager.LogEvent(info);
        }

        /// <summary>
        /// The message puts the experiment name before the variant name, then the number.
        /// </summary>
        public void LogEvent(string varname, string expname, int varint)
        {
            LogEvent(expname + " " + varname + " " + varint);
        }

        void LogEvent(string ExpName, int Var)
        {
            LogEvent(ExpName + " " + Var);
        }

        public void SaveVariant()
        {
            PlayerPrefs.SetInt(ExperimentName, Variant);
        }

        public void SaveVariant(SceneType type)
        {
            // The key is the experiment name followed by the scene type's name, so it is separate
            // from the key that SaveVariant() uses.
            PlayerPrefs.SetInt(ExperimentName+type, Variant);
        }

        public void LoadVariant()
        {
            // 0 when nothing was saved for this experiment.
            Variant = PlayerPrefs.GetInt(ExperimentName);
        }

        public void LoadVariant(SceneType type)
        {
            // Reads the key written by SaveVariant(type), giving 0 when nothing was saved for that
            // scene.
            Variant = PlayerPrefs.GetInt(ExperimentName + type);
        }

    }
}
