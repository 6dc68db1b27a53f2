/*
 * Hands out lane patterns one at a time, drawn at random without repeats from a per-level pool.
 * Init loads ten PatternSource lists from Resources, five levels for each of two scene sets.
 * GetNextLanePatterSource picks the set from the current scene type and the list from the game
 * level. It copies that list into currentLinePool and removes each pattern it returns, refilling
 * only once the pool runs dry. The first call may return a tutorial pattern instead; Init must run
 * before any pick, and ClearLinePool or RaiseDifficulty make the next pick refill.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternManager : MonoBehaviour
{    
    enum PatternDifficulty {
        Easy = 0,
        Medium = 1,
        Hard = 2,
    }

    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static PatternManager instance;
    // One generator for every pick, so picks made within the same clock tick still differ.
    private static System.Random random = new System.Random();

    public bool hasTutorial = true;
    private bool isFirstTime = true;

    public PatternSource tutorialSingle;
    public PatternSource tutorialMultiple;

    /// <summary>
    /// c_ lists come from the City folders and ht_ lists from the Hutong folders (in a reward scene
    /// both come from the Reward folder); each stays null until Init runs.
    /// </summary>
    List<PatternSource> c_stupidList = null;
    List<PatternSource> c_veasyList = null;
    List<PatternSource> c_easyList = null;
    List<PatternSource> c_normalList = null;
    List<PatternSource> c_hardList = null;
    List<PatternSource> ht_stupidList = null;
    List<PatternSource> ht_veasyList = null;
    List<PatternSource> ht_easyList = null;
    List<PatternSource> ht_normalList = null;
    List<PatternSource> ht_hardList = null;

    /// <summary>
    /// Working copy drawn down by GetNextLanePatterSource; null or empty means the next pick
    /// rebuilds it from the current level's list.
    /// </summary>
    public List<PatternSource> currentLinePool = null;

    PatternDifficulty difficulty = PatternDifficulty.Easy;

    void Start()
    {
        instance = this;
    }

    public void RaiseDifficulty()
    {
        if (difficulty == PatternDifficulty.Hard)
        {
            return;
        }

        // Steps one level up, e.g. Easy (0) becomes Medium (1); Hard is the cap checked above.
        difficulty = (PatternDifficulty)((int)difficulty + 1);

        // Dropping the pool makes the next pick start a fresh pool instead of finishing the old
        // one.
        currentLinePool = null;
    }

    public void ClearLinePool()
    {
        currentLinePool = null;
    }

    public PatternSource GetNextLanePatterSource()
    {
        // Runs once per component: the flag is cleared even when the tutorial is already done, so
        // later calls never return a tutorial.
        if (this.isFirstTime)
        {
            this.isFirstTime = false;
            if (GameAttribute.instance.isSinglePlay)
            {
                if (!GameAttribute.instance.HasSingleTutorial)
                {
                    return tutorialSingle;
                }
            }
            else
            {
                if (!GameAttribute.instance.HasTwoPlayersTutorial)
                {
                    return tutorialMultiple;
                }
            }
        }

        List<PatternSource> stupid = this.c_stupidList;
        List<PatternSource> veasy = this.c_veasyList;
        List<PatternSource> easy = this.c_easyList;
        List<PatternSource> normal = this.c_normalList;
        List<PatternSource> hard = this.c_hardList;

        // tCity uses the City lists; tHutong and every other scene type fall to the Hutong lists.
        switch (RunnerSystem.instance.curSceneType)
        {
            case SceneType.tCity:
                stupid = c_stupidList;
                veasy = c_veasyList;
                easy = c_easyList;
                normal = c_normalList;
                hard = c_hardList;
                break;
            case SceneType.tHutong:
                stupid = ht_stupidList;
                veasy = ht_veasyList;
                easy = ht_easyList;
                normal = ht_normalList;
                hard = ht_hardList;
                break;
            default:
                stupid = ht_stupidList;
                veasy = ht_veasyList;
                easy = ht_easyList;
                normal = ht_normalList;
                hard = ht_hardList;
                break;
        }

        // Refill only when drained, so every pattern in a level's list is used once before any
        // repeats; e.g. with three patterns, picks 1 to 3 all differ and pick 4 starts a new copy.
        // Copying keeps the loaded lists intact; if Init has not run, the source list is null and
        // the List constructor throws.
        if (currentLinePool == null || currentLinePool.Count == 0)
        {
            switch (GameManager.instance.GetCurGameLevel())
            {
                case GameLevel.Stupid:
                    currentLinePool = new List<PatternSource>(stupid);
                    break;
                case GameLevel.Veasy:
                    currentLinePool = new List<PatternSource>(veasy);
                    break;
                case GameLevel.Easy:
                    currentLinePool = new List<PatternSource>(easy);
                    break;
                case GameLevel.Normal:
                    currentLinePool = new List<PatternSource>(normal);
                    break;
                case GameLevel.Hard:
                    currentLinePool = new List<PatternSource>(hard);
                    break;
                default:
                    currentLinePool = new List<PatternSource>(easy);
                    break;
            }
        }

        // Still empty here means the level's folder held no patterns, so the caller gets null.
        if (currentLinePool != null && currentLinePool.Count > 0)
        {
            int index = random.Next(0, currentLinePool.Count);

            PatternSource result = currentLinePool[index];
            // Removing the pick from the pool is what prevents repeats within one pass.
            currentLinePool.Remove(result);

            return result;
        }

        Debug.Log("There is no lane pattern source list!");
        return null;
    }

    public void Init()
    {
        // Builds two folder prefixes, e.g. single play outside a reward scene gives
        // PatternSource/City/Single/ and PatternSource/Hutong/Single/, to which each level name is
        // appended.
        string path = "PatternSource/";
        string path2 = path;

        if (GameAttribute.instance.isRewardScene)
        {
            path += "Reward/";
            path2 += "Reward/";
        }
        else
        {
            path += "City/";
            path2 += "Hutong/";

            if (GameAttribute.instance.isSinglePlay)
            {
                path += "Single/";
                path2 += "Single/";
            }
            else
            {
                path += "Multi/";
                path2 += "Multi/";
            }
        }

        // Resources.LoadAll returns an empty array for a folder with no matching assets, leaving
        // that list empty rather than null.
        PatternSource[] grid_stupid = Resources.LoadAll<PatternSource>(path + "Stupid");
        c_stupidList = new List<PatternSource>(grid_stupid);

        PatternSource[] grid_veasy = Resources.LoadAll<PatternSource>(path + "Veasy");
        c_veasyList = new List<PatternSource>(grid_veasy);

        PatternSource[] grid_easy = Resources.LoadAll<PatternSource>(path + "Easy");
        c_easyList = new List<PatternSource>(grid_easy);

        PatternSource[] grid_normal = Resources.LoadAll<PatternSource>(path + "Normal");
        c_normalList = new List<PatternSource>(grid_normal);

        PatternSource[] grid_hard = Resources.LoadAll<PatternSource>(path + "Hard");
        c_hardList = new List<PatternSource>(grid_hard);

        PatternSource[] grid_stupid2 = Resources.LoadAll<PatternSource>(path2 + "Stupid");
        ht_stupidList = new List<PatternSource>(grid_stupid2);

        PatternSource[] grid_veasy2 = Resources.LoadAll<PatternSource>(path2 + "Veasy");
        ht_veasyList = new List<PatternSource>(grid_veasy2);

        PatternSource[] grid_easy2 = Resources.LoadAll<PatternSource>(path2 + "Easy");
        ht_easyList = new List<PatternSource>(grid_easy2);

        PatternSource[] grid_normal2 = Resources.LoadAll<PatternSource>(path2 + "Normal");
        ht_normalList = new List<PatternSource>(grid_normal2);

        PatternSource[] grid_hard2 = Resources.LoadAll<PatternSource>(path2 + "Hard");
        ht_hardList = new List<PatternSource>(grid_hard2);

        // Drops any pool built from the previous lists so the next pick uses the newly loaded
        // ones.
        this.ClearLinePool();
    }

    void OnDestroy()
	{
		// Frees loaded assets that are no longer referenced once this manager is gone.
		Resources.UnloadUnusedAssets();
	}
}
