/*
 * Builds a level as a column of children under this transform: platform rows and chunk prefabs
 * stacked upward through actualY, capped by a final prefab that carries a room chest. Level
 * buttons call LoadLevel with their index when hearts remain, and the saved PROGRESSION decides
 * which buttons are unlocked. The static flags coordinate the life of a level: SpawnLevel clears
 * canSpawnLevel, after which Update recycles children as the player climbs, and setting
 * resetPlatforms makes the next Update destroy everything and reopen spawning. Levels from index
 * 30 use the candy platform and prefab sets and the candy button color.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.Analytics;

using UnityEngine.UI;

public class Level_Controller : MonoBehaviour

{

    [Header(" Managers ")]

    public Game_Controller gameController;



    public Background_Manager backgroundManager;

    [Header(" Player ")]

    public GameObject Player;



    [Header(" Platform Prefabs ")]

    public GameObject[] Platforms;



    public GameObject[] candyPlatforms;

    public GameObject[] simplePrefabs;

    public GameObject[] candyPrefabs;



    [Header(" Instantiation Settings ")]

    public float distanceBetweenPlatforms;

    public float initialYPos;



    /// <summary>
    /// X positions for two-platform rows; thirdX holds those for three-platform rows. Both come
    /// from SetupMainValues.
    /// </summary>
    float[] halfX;

    float[] thirdX;

    /// <summary>
    /// The y at which the next piece goes; every Instantiate method here reads it and moves it
    /// upward.
    /// </summary>
    float actualY;

    /// <summary>
    /// Flipped after each platform row, so rows alternate between two and three platforms.
    /// </summary>
    bool halfRow;



    public static bool canSpawnLevel = true;

    public static bool resetPlatforms;



    public int simpleRows = 10;

    public int startSpawningPrefabs = 20;

    public int startSpawningHarderPrefabs = 30;

    public int step = 5;

    public int prefabsPerLevel = 25;

    /// <summary>
    /// Counts platform rows since the last ResetAfterGameover, the only place it returns to 0; it
    /// chooses between the easy and full platform pools and, in candy levels, between rows and
    /// prefabs.
    /// </summary>
    int rowsSet;

    [Header(" Level Management ")]

    public int level;



    [Header(" Buttons Levels ")]

    public Transform levelButtonsPanel;

    public Color unlockedColor;

    public Color unlockedColorCandy;



    [Header(" Button Halo ")]

    public Transform buttonHalo;

    public UIParticleSystem levelUnlockedParticles;



    [Header(" Room Chest ")]

    public GameObject roomChest;



    #region LEVEL_CONTROL

    // Use this for initialization

    void Start()
    {
        AddListeners();
        // GetInt returns 0 when nothing is stored, which is then raised to 1.
        level = PlayerPrefs.GetInt("LEVEL");

        if (level == 0)
        {
            level = 1;
        }



        SetupMainValues();

    }



    private void AddListeners()

    {





        Button[] buttons = levelButtonsPanel.GetComponentsInChildren<Button>();

        int i = 0;

        foreach (var button in buttons)

        {

            // The lambda captures this per-iteration copy; capturing i would give every button the
            // final count.
            var index = i;

            button.onClick.AddListener(delegate

            {

                LoadLevel(index);

            });



            i++;

            // i is already incremented, so labels read from 1 while the loaded index starts at 0.
            button.GetComponentInChildren<Text>().text = i.ToString();

        }



        int actualLevel = PlayerPrefs.GetInt("PROGRESSION");

        // Unlocks every button up to and including the saved progression, past the last level
        // only the buttons there are; index 30 and above use the candy color.
        for (int j = 0; j <= actualLevel && j < levelButtonsPanel.childCount; j++)

        {

            if (j < 30)

            {

                levelButtonsPanel.GetChild(j).GetComponent<Image>().color = unlockedColor;

                levelButtonsPanel.GetChild(j).GetComponent<Image>().raycastTarget = true;

            }

            else

            {

    levelButtonsPanel.GetChild(j).GetComponent<Image>().color = unlockedColorCandy;



    levelButtonsPanel.GetChild(j).GetComponent<Image>().raycastTarget = true;

            }



        }

    }



    /// <summary>

    /// THIS FUNCTION LOADS THE LEVEL PASSED AS AN INTEGER.

    /// </summary>

    /// <param name="levelIndex">The index of the level to be loaded.</param>

    public void LoadLevel(int levelIndex)
    {
        if (Hearts_Manager.heartsCounter > 0)

        {

            level = levelIndex;
            // The level is built before SetGame runs, and SaveTimers then stores the heart
            // countdown and exit time.
            SpawnLevel();
            gameController.SetGame();
            Debug.Log("Level " + level + " loaded successfully.");
            gameController.GetComponent<Hearts_Manager>().SaveTimers();

            //SEND ANALYTICS

            Analytics.CustomEvent("level_start", new Dictionary<string, object>
                {
                    { "level_index", levelIndex + 1}
                }
            );



            buttonHalo.gameObject.SetActive(false);



            //Update the background with the candies. 

            backgroundManager.ChangeBackground();
        }

        else

        {

            // With no hearts nothing is spawned; the panel opens and the timers are still saved.
            gameController.GetComponent<Hearts_Manager>().OpenNoMoreLivesPanel();

            gameController.GetComponent<Hearts_Manager>().SaveTimers();

        }

    }



    // Update is called once per frame

    void Update()

    {

        #region LEVEL_CONTROL

        CheckForPlayerPosition();

        #endregion

    }

    #endregion



    #region LEVEL_CONTROL

    /// <summary>

    /// CHECKS THE PLATFORMS AGAINST THE PLAYER POSITION AND RESETS THEM IF REQUESTED.

    /// </summary>

    void CheckForPlayerPosition()

    {

        // Children are recycled only while a spawned level exists.
        if (!canSpawnLevel)
        {
            CheckForPlatformEnable();
        }



        if (resetPlatforms)
        {
            ResetAfterGameover();
            // Cleared after one reset, so a single request destroys the level once.
            resetPlatforms = false;
        }

    }



    /// <summary>

    /// SPAWNS A NEW LEVEL BASED UPON THE INFORMATIONS GRANTED.

    /// </summary>

    public void SpawnLevel()
    {
        // A second call does nothing until ResetAfterGameover sets the flag back.
        if (canSpawnLevel)
        {
            canSpawnLevel = false;



            actualY = initialYPos;



            //Instancia os levels respeitando as constraints. 

            int prefabsToSpawn = prefabsPerLevel + ((level + 1) * step);



            for (int i = 0; i < prefabsToSpawn - 1; i++)

            {

                InstantiateRow();

            }



            // The final piece follows the same index-30 split as the rows.
            if (level < 30)

            {

                InstantiateFinalPrefab();

            }

            else

            {

                InstantiateFinalCandyPrefab();

            }



            PostProcess();



        }



    }





    private void PostProcess()
    {
        // Leaves only the lowest 30 children active; CheckForPlatformEnable reveals the rest one
        // at a time.
        for (int i = 30; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }



    void CheckForPlatformEnable()
    {
        // Destroy only takes effect at the end of the frame, so child 30 is still the first hidden
        // one, and the active window stays at 30 children. At most one child is recycled per
        // frame.
        if (transform.GetChild(0).position.y < Player.transform.position.y - 10)
        {
            Destroy(transform.GetChild(0).gameObject);
            if (transform.childCount >= 31)
            {
                transform.GetChild(30).gameObject.SetActive(true);
            }
        }
    }



    /// <summary>

    /// UNLOCKS THE NEXT LEVEL IF THE PREVIOUS ONE WAS COMPLETED.

    /// </summary>

    public void UnlockNextLevel()

    {



        //SEND ANALYTICS

        Analytics.CustomEvent("level_complete", new Dictionary<string, object>
        {
            { "level_index", level + 1}
        }
        );



        // level now holds the next index, which is compared with the saved progression.
        level++;

        int progression = PlayerPrefs.GetInt("PROGRESSION");



        if (progression < level)
        {
            PlayerPrefs.SetInt("PROGRESSION", level);

            // The chest reward check runs only the first time a level index is reached.
            gameController.chestManager.CheckForChestReward(level);
        }

        // No button is unlocked past the last one on the panel.
        if (level < levelButtonsPanel.childCount)
            UnlockButton(level);



    }



    private void UnlockButton(int buttonIndex)
    {
        Image image = levelButtonsPanel.GetChild(buttonIndex).GetComponent<Image>();



        // A button that already has an unlocked color gets no halo or particles.
        if (image.color != unlockedColor && image.color != unlockedColorCandy)
        {
            buttonHalo.position = levelButtonsPanel.GetChild(buttonIndex).position;

            buttonHalo.gameObject.SetActive(true);





            levelUnlockedParticles.transform.position = image.transform.position;

            levelUnlockedParticles.PlayParticleSystem();





            if (buttonIndex < 30)
                image.color = unlockedColor;
            else
                image.color = unlockedColorCandy;

            image.raycastTarget = true;

        }

    }
    #endregion



    #region INSTANTIATION_METHODS

    /// <summary>

    /// IMPLEMENTS THE ROW LOGIC AND INSTANTIATION.

    /// </summary>

    void InstantiateRow()

    {

        // For candy levels with the default settings, the first 20 rows are candy platforms;
        // InstantiateCandyPrefab does not increase rowsSet, so it stays at 20 and every later call
        // adds a candy prefab.
        if (level < 30)

        {

            InstantiateSimpleRows();

        }

        else

        {

            if (rowsSet < startSpawningPrefabs)

            {

                InstantiateSimpleCandyRows();

            }



            else if (rowsSet >= startSpawningPrefabs && rowsSet < startSpawningHarderPrefabs)

            {

                InstantiateCandyPrefab();

            }

        }

    }



    void InstantiateCandyPrefab()

    {

        int actualPrefab = 0;

        if (level < 41)

        {

            // Random.Range with ints excludes its maximum, so this picks 0 to 5; the other
            // branches also leave out the last prefab, which InstantiateFinalCandyPrefab uses.
            actualPrefab = Random.Range(0, 6);

        }

        else if (level >= 41 && level < 51)

        {

            actualPrefab = Random.Range(0, candyPrefabs.Length - 1);

        }

        else

        {

            actualPrefab = Random.Range(6, candyPrefabs.Length - 1);

        }





        // Centers are spaced by half of each size: a previous chunk of 4 and a new one of 6 move
        // actualY by 2 + 3 = 5. Platform rows have no Chunk_Behavior, so after a row only the new
        // half is added.
        if (transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>() != null)

        {

            actualY += transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>().size / 2;

        }

        actualY += candyPrefabs[actualPrefab].GetComponent<Chunk_Behavior>().size / 2;

        Vector2 chunkPos = new Vector2(0, actualY);

        Instantiate(candyPrefabs[actualPrefab], chunkPos, Quaternion.identity, transform);

    }



    void InstantiateFinalPrefab()

    {

        // The final piece is always the last element.
        int actualPrefab = simplePrefabs.Length - 1;



        if (transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>() != null)

        {

            actualY += transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>().size / 2;

        }

        actualY += simplePrefabs[actualPrefab].GetComponent<Chunk_Behavior>().size / 2;

        Vector2 chunkPos = new Vector2(0, actualY);
        GameObject instantiatedPrefab = Instantiate(simplePrefabs[actualPrefab], chunkPos, Quaternion.identity, transform);



        // Moves actualY past the whole final chunk.
        actualY += instantiatedPrefab.GetComponent<Chunk_Behavior>().size;



        //Update Player.

        Player.GetComponent<Character_Controller>().StoreFinish();
        PlaceRoomChest();
    }

    void PlaceRoomChest()
    {
        // The first three children are never chosen, and Range excludes childCount, so every index
        // is valid.
        int selected = Random.Range(3, transform.childCount);

        Transform parent = transform.GetChild(selected);
        if (parent.GetComponent<Chunk_Behavior>() != null)
        {
            int childSelectedIndex = Random.Range(0, parent.childCount);
            Transform childSelected = parent.GetChild(childSelectedIndex);
            // The chest goes on a chunk's child only when that child has no children and is not
            // tagged Enemy; otherwise this level gets no chest.
            if (childSelected.childCount == 0 && childSelected.tag != "Enemy")
            {
                Vector3 chestPlacement = childSelected.position + Vector3.up * .4f;
                GameObject instantiatedChest = Instantiate(roomChest, chestPlacement, Quaternion.identity, transform);
                // Reparented after creation, so the chest moves with the chosen object and is
                // destroyed with it, keeping its world position.
                instantiatedChest.transform.SetParent(childSelected);
            }

        }
        else
        {
            if (parent.tag != "Enemy")
            {
                // On a plain platform, its first child is removed to make room for the chest.
                if (parent.childCount != 0)
                    Destroy(parent.GetChild(0).gameObject);
                Vector3 chestPlacement = parent.position + Vector3.up * .4f;
                GameObject instantiatedChest = Instantiate(roomChest, chestPlacement, Quaternion.identity, transform);
                instantiatedChest.transform.SetParent(parent);
            }
        }




    }



    void InstantiateFinalCandyPrefab()

    {

        int actualPrefab = candyPrefabs.Length - 1;



        // Without a null check, this needs the last child to carry Chunk_Behavior, as the candy
        // prefabs placed by InstantiateRow do.
        actualY += transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>().size / 2;



        actualY += candyPrefabs[actualPrefab].GetComponent<Chunk_Behavior>().size / 2;

        Vector2 chunkPos = new Vector2(0, actualY);

        GameObject instantiatedPrefab = Instantiate(candyPrefabs[actualPrefab], chunkPos, Quaternion.identity, transform);



        actualY += instantiatedPrefab.GetComponent<Chunk_Behavior>().size;



        //Update Player.

        Player.GetComponent<Character_Controller>().StoreFinish();
        PlaceRoomChest();
    }



    void InstantiateSimplePrefab()

    {

        int actualPrefab = 0;

        // Chooses the prefab range by level, in three bands: below 11, 11 to 20, and 21 and above.
        if (level < 11)

        {

            actualPrefab = Random.Range(0, 6);

        }

        else if (level >= 11 && level < 21)

        {

            actualPrefab = Random.Range(0, candyPrefabs.Length - 1);

        }

        else

        {

            actualPrefab = Random.Range(6, candyPrefabs.Length - 1);

        }





        if (transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>() != null)

        {

            actualY += transform.GetChild(transform.childCount - 1).GetComponent<Chunk_Behavior>().size / 2;

        }

        actualY += simplePrefabs[actualPrefab].GetComponent<Chunk_Behavior>().size / 2;

        Vector2 chunkPos = new Vector2(0, actualY);

        Instantiate(simplePrefabs[actualPrefab], chunkPos, Quaternion.identity, transform);

    }



    void InstantiateSimpleRows()

    {

        // The first simpleRows rows draw only from the first three platform prefabs; later rows
        // draw from the whole array.
        if (rowsSet < simpleRows)

        {

            int actualPlatform = Random.Range(0, 3);



            if (halfRow)

            {

                

                Instantiate(Platforms[actualPlatform], new Vector2(halfX[0], actualY), Quaternion.identity, transform);

                if (actualPlatform == 5)

                {

                    actualPlatform = 1;

                }

                else

                {

                    actualPlatform = Random.Range(0, 3);

                }

                Instantiate(Platforms[actualPlatform], new Vector2(halfX[1], actualY), Quaternion.identity, transform);

                // Rows are spaced by a fixed distanceBetweenPlatforms, whatever the number of
                // platforms.
                actualY += distanceBetweenPlatforms;

            }

            else

            {

                

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[0], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, 3);

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[1], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, 3);

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[2], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            rowsSet++;

        }

        else

        {

            int actualPlatform = Random.Range(0, Platforms.Length);

            if (halfRow)

            {

                

                    Instantiate(Platforms[actualPlatform], new Vector2(halfX[0], actualY), Quaternion.identity, transform);
                if (actualPlatform == 5)

                {

                    actualPlatform = 1;

                }

                else

                {

                    actualPlatform = Random.Range(0, Platforms.Length);

                }

                Instantiate(Platforms[actualPlatform], new Vector2(halfX[1], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            else

            {

                

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[0], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, Platforms.Length);

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[1], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, Platforms.Length);

                Instantiate(Platforms[actualPlatform], new Vector2(thirdX[2], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            rowsSet++;

        }



        halfRow = !halfRow;

    }





    void InstantiateSimpleCandyRows()

    {

        // Works like InstantiateSimpleRows, with candyPlatforms in place of Platforms.
        if (rowsSet < simpleRows)

        {

            int actualPlatform = Random.Range(0, 3);

            if (halfRow)

            {

                

                Instantiate(candyPlatforms[actualPlatform], new Vector2(halfX[0], actualY), Quaternion.identity, transform);

                if (actualPlatform == 5)

                {

                    actualPlatform = 1;

                }

                else

                {

                    actualPlatform = Random.Range(0, 3);

                }

                Instantiate(candyPlatforms[actualPlatform], new Vector2(halfX[1], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            else

            {

                

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[0], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, 3);

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[1], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, 3);

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[2], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            rowsSet++;

        }

        else

        {

            int actualPlatform = Random.Range(0, candyPlatforms.Length);

            if (halfRow)

            {

            

                
                    Instantiate(candyPlatforms[actualPlatform], new Vector2(halfX[0], actualY), Quaternion.identity, transform);

                if (actualPlatform == 5)

                {

                    actualPlatform = 1;

                }

                else

                {

                    actualPlatform = Random.Range(0, candyPlatforms.Length);

                }

                Instantiate(candyPlatforms[actualPlatform], new Vector2(halfX[1], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            else

            {

                

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[0], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, candyPlatforms.Length);

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[1], actualY), Quaternion.identity, transform);

                actualPlatform = Random.Range(0, candyPlatforms.Length);

                Instantiate(candyPlatforms[actualPlatform], new Vector2(thirdX[2], actualY), Quaternion.identity, transform);

                actualY += distanceBetweenPlatforms;

            }

            rowsSet++;

        }



        halfRow = !halfRow;

    }

    #endregion



    #region LEVEL_CONTROL

    void SetupMainValues()
    {
        // orthographicSize is half the view height. Example: size 5 gives halfX of -1 and 1, and
        // thirdX of about -2.08, 0 and 2.08.
        float halfScreen = Camera.main.orthographicSize;
        float screenDividedByThree = halfScreen / 3;
        float screenDividedByTwo = halfScreen / 2;

        halfX = new float[2];
        halfX[0] = -screenDividedByTwo / 2.5f;
        halfX[1] = screenDividedByTwo / 2.5f;



        thirdX = new float[3];

        thirdX[0] = -screenDividedByThree - (screenDividedByThree / 4);

        thirdX[1] = 0;

        thirdX[2] = screenDividedByThree + (screenDividedByThree / 4);



        actualY = initialYPos;

    }



    public void ResetAfterGameover()

    {

        actualY = initialYPos;



        while (transform.childCount > 0)

        {

            Transform t = transform.GetChild(0);

            // Destroy is deferred, so the child is detached first; otherwise childCount would not
            // drop and the loop would never end.
            t.parent = null;

            Destroy(t.gameObject);

        }



        actualY = initialYPos;

        rowsSet = 0;



        // rowsSet and actualY are reset first, so the next SpawnLevel starts the row pools and
        // stacking from scratch.
        canSpawnLevel = true;

    }

    #endregion

}
