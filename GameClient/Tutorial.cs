/*
 * Steps the account's tutorial progress and loads the matching module prefab from Resources. The
 * prefab is instantiated under ManagerInit and kept across scene loads.
 */
using UnityEngine;

public class Tutorial
{
    public static bool Resume()
    {
        // Progress 0 means the tutorial has not started, so it begins at module 1.
        if (Account.TutorialProgress == 0)
        {
            Account.TutorialProgress = 1;
            Debug.Log("Tutorial Started");
        }

        return LoadModule(Account.TutorialProgress);
    }

    public static bool Next()
    {
        // Progress advances before loading, so it still moves forward when no module with that
        // number exists.
        Account.TutorialProgress += 1;

        return LoadModule(Account.TutorialProgress);
    }

    public static bool LoadModule(int moduleId)
    {
        GameObject module = (GameObject)Resources.Load(string.Format("Tutorial/Modules/Tutorial_{0}", moduleId));

        // Returns false when no prefab exists at that path, for example once the number passes the
        // last module.
        if (module == null)
            return false;

        GameObject instance = (GameObject)GameObject.Instantiate(module);

        ManagerInit.AddChild(instance.transform);

        GameObject.DontDestroyOnLoad(instance);

        return true;
    }
}
