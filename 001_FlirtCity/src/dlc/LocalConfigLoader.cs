/*
 * Reads and writes a JSON bundle config kept as a Resources text asset. The file holds an
 * "android" object with one object per bundle category. Saving merges into the current file
 * contents, and loading passes the string form of each category object to the base loader's
 * LoadingComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace dlc
{
    public class LocalConfigLoader: ConfigLoader
    {
        private const string DIR		= "Assets/Configs/Resources/";
        private const string FILE_NAME	= "local_bundles_config";
        private const string FULL_PATH	= "Assets/Configs/Resources/local_bundles_config.txt";

        public LocalConfigLoader()
        {}

        public static void SaveToLocalConfigFile(IDictionary<string, BundleMeta> bundles, BundleMeta.ECategory cat)
        {
            //  file data
            JSONClass fileData = GetConfigData();
            if (fileData == null)
                fileData = new JSONClass();

            // android
            JSONClass androidObj = fileData["android"].AsObject;
            if (androidObj == null)
            {
                androidObj = new JSONClass();
                fileData.Add("android", androidObj);
            }

            // category
            JSONClass catObj = new JSONClass();
            // Assigning a fresh object replaces the whole category, so bundles absent from the
            // dictionary are dropped while other categories stay.
            androidObj[cat.ToString()] = catObj;

            // all bundles
            foreach (KeyValuePair<string, BundleMeta> kvp in bundles)
                catObj[kvp.Key] = kvp.Value.ToString();

            FileHelper.WriteToFile(FULL_PATH, fileData.ToString(string.Empty));
        }

        static JSONClass GetConfigData()
        {
            TextAsset textAsset = Resources.Load(FILE_NAME) as TextAsset;
            if (textAsset == null)
                return null;

            return JSON.Parse(textAsset.text).AsObject;
        }

        protected override bool IsLocal()
        {
            return true;
        }

        protected override void Load()
        {
            JSONClass fileData = GetConfigData();
            // A missing asset is reported with true and an error message, unlike a missing
            // "android" object, which reports false with no data.
            if (fileData == null)
            {
                LoadingComplete(true, new object[]{"can't load file: local_bundles_config"});
                return;
            }

            JSONClass androidObj = fileData["android"].AsObject;
            if (androidObj == null)
            {
                LoadingComplete(false);
                return;
            }

            string[] arr = new string[androidObj.Count];
            int i = 0;
            // Entries follow the JSON object's enumeration order, and each entry is one category's
            // whole object as text.
            foreach (KeyValuePair<string, JSONNode> pair in androidObj)
            {
                arr[i] = pair.Value.ToString();
                i++;
            }
            LoadingComplete(false, arr);
        }
    }
}
