using DataManagement;

namespace ParkingGame.IntroCameraAnimation
{
    /// <summary>
    /// Serves the intro camera presets kept in Resources/IntroCameraAnimation/IntroCameraAnimations.
    /// Each load reads a fresh copy, so changes a level makes to its preset do not carry over.
    /// </summary>
    public class IntroCameraAnimDataManager : XMLResourcesDataManager
    {
        private readonly string resourcePath = "IntroCameraAnimation/IntroCameraAnimations";

        private static IntroCameraAnimDataManager instance;

        public static IntroCameraAnimDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IntroCameraAnimDataManager();
                }
                return instance;
            }
        }

        public string[] GetAnimList()
        {
            IntroCameraAnimData[] anims = LoadData<IntroCameraAnimData[]>(resourcePath);
            string[] names = new string[anims.Length];
            for (int i = 0; i < anims.Length; i++)
            {
                names[i] = anims[i].name;
            }
            return names;
        }

        /// <summary>
        /// Null when no preset has that name.
        /// </summary>
        public IntroCameraAnimData LoadAnim(string name)
        {
            foreach (IntroCameraAnimData anim in LoadData<IntroCameraAnimData[]>(resourcePath))
            {
                if (anim.name == name)
                {
                    return anim;
                }
            }
            return null;
        }
    }
}
