/*
 * Saves and loads ShopData at a fixed path inside a store folder. The static SaveStoreData and
 * LoadStoreData forward to one lazily created instance, which uses DocsDataManager's SaveData and
 * LoadData.
 */
using UnityEngine;
using DataManagement;

namespace IAP
{
    public class StoreDataManager : DocsDataManager
    {
	
        private static StoreDataManager instance;
        private static StoreDataManager Instance
        {
            get {
                if (instance == null) {
                    instance = new StoreDataManager();
                }

                return instance;
            }
        }

        private readonly string relativeFilePath = "Store/";
        private readonly string fileName = "StoreData";

        private string FilePath
        {
            get
            {
                return relativeFilePath + fileName;
            }
        }
        
        public StoreDataManager()
        {
        }

        public static void SaveStoreData(ShopData data)
        {
            Instance.saveStoreData(data);
        }

        private void saveStoreData(ShopData data)
        {
            // The store folder is created before writing so that SaveData has a directory to write
            // into.
            IOUtils.CreateDirectoryInDataPath(relativeFilePath);
            SaveData(FilePath, data);
        }

        public static ShopData LoadStoreData()
        {
            return Instance.loadStoreData();
        }

        private ShopData loadStoreData()
        {
            ShopData storeData = LoadData<ShopData>(FilePath);
            // When nothing can be loaded, callers get a fresh ShopData with zero currency and
            // empty dictionaries instead of null.
            if (storeData == null)
            {
                storeData = new ShopData();
            }

            return storeData;
        }
	
    }

}
