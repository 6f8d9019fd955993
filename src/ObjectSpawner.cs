/*
 * Runs the turn loop of a two-player game. Each turn it fills the active player's buttons with
 * random object options and drains that player's timer slider. Empty sliders and lost health
 * become heart sprites or the game-over screen. SceneObject calls back here to replace the centre
 * object, cost health and respawn options.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectSpawner : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the red slider and 1 the blue; both are found by name in Start and refilled to
    /// 1000.
    /// </summary>
    public Slider[] Bars = new Slider[2];

    [SerializeField] private Object[] AllObjects;
    [SerializeField] private GameObject ScenePrefabObject;
    [SerializeField] private Sprite fullHealth, emptyHealth;
    /// <summary>
    /// currentObject sits at the centre. failedObject is fading out after Fall, and is kept so a
    /// respawn does not destroy it mid-fade.
    /// </summary>
    public GameObject currentObject, failedObject;
    public bool redTurn = true;
    /// <summary>
    /// Index 0 is red and 1 is blue; each player starts with 2 health.
    /// </summary>
    public int[] Health = new int[] {2, 2};
    [SerializeField] private GameObject GameOver;
    [SerializeField] private Sprite RedWins;
    [SerializeField] private Object empty;
    [SerializeField] private Buttons[] ButtonsListLists;

    private void Start()
    {
        // The centre starts as the "empty" asset so the first options can be matched against it.
        SceneObject emptyObj = Instantiate(ScenePrefabObject).GetComponent<SceneObject>();
        emptyObj.name = empty.name;
        emptyObj.objectRenderer.sprite = empty.GetObjectImage();
        emptyObj.worseObjects = empty.GetWorseObjects();
        currentObject = emptyObj.gameObject;
        Bars[0] = GameObject.Find("R_Slider").GetComponent<Slider>();
        Bars[1] = GameObject.Find("B_Slider").GetComponent<Slider>();
        // Passing true flips redTurn from true to false, so blue moves first.
        SpawnRandomObjects(true);
    }

    private void Update()
    {
        CheckForRepeating(0);
        CheckForRepeating(1);
        
        // A drained bar costs one health and is refilled, so each further timeout costs health
        // again.
        for (int i = 0; i < 2; i++)
        {
            if (Bars[i].value <= 0)
            {
                Health[i]--;
                Bars[i].value = 1000;
            }
        }
        CheckHealthSprites(0);
        CheckHealthSprites(1);
    }

    /// <summary>
    /// Serializable so the inspector can hold one button array per player, indexed by TurnToInt.
    /// </summary>
    [System.Serializable]
    private class Buttons
        {
        [SerializeField]private GameObject[] ButtonsList;
        public GameObject[] GetButtonsList()
        {
            return ButtonsList;
        }
    }
    public void SpawnRandomObjects(bool newTurn)
    {
        // Stops the previous turn's countdown before a new one starts.
        StopAllCoroutines();
        foreach(GameObject ObjectsToDestroy in GameObject.FindGameObjectsWithTag("Object"))
           if(ObjectsToDestroy != currentObject && ObjectsToDestroy != failedObject){
               // Tweens are killed first so none keep driving a destroyed transform.
               ObjectsToDestroy.transform.DOKill();
               Destroy(ObjectsToDestroy);
            }
        if (newTurn) redTurn = !redTurn;
        StartCoroutine(Countdown());
        GameObject[] AllButtons = ButtonsListLists[TurnToInt()].GetButtonsList();
        for (int i = 0; i < AllButtons.Length; i++)
        {
            int randomNumber = Random.Range(0, AllObjects.Length);
            SetupSceneObject(AllObjects[randomNumber], AllButtons[i]);
        }
        // The first asset whose worse list names the current object is added to a random button,
        // giving a winning choice when one exists. That button then exceeds two children and is
        // trimmed by CheckForRepeating.
        int randomButton = Random.Range(0, AllButtons.Length);
        foreach(var _object in AllObjects)
            foreach (var _worseObject in _object.GetWorseObjects())
                if (_worseObject.name == currentObject.name)
                {
                    SetupSceneObject(_object, AllButtons[randomButton]);
                    return;
                }
    }

    public IEnumerator Countdown()
    {
        // The player is captured once, so a turn flip mid-run keeps draining the same bar.
        int player = TurnToInt();
        // 200 steps of 5 remove exactly 1000, the refill value. Each step waits at least one
        // frame, so the drain spans about 200 frames.
        for (int i = 0; i < 200; i++)
        {
            Bars[player].value -= 5;
            yield return new WaitForSeconds(0.0001f);
        }
    } 

    public void CheckForRepeating(int player)
    {
        // Destroys child 1 of any button holding more than two children, trimming the extra option
        // SpawnRandomObjects can add.
        GameObject[] AllButtons = ButtonsListLists[player].GetButtonsList();
        for (int i = 0; i < AllButtons.Length; i++)
            if (AllButtons[i].transform.childCount > 2)
                Destroy(AllButtons[i].transform.GetChild(1).gameObject);
    }

    private void CheckHealthSprites(int player)
    {
        string[] colors = {"RH", "BH"};
        // Values other than 0 and 1, such as the starting 2, change nothing here.
        switch (Health[player])
        {
            case 0:
                // Removes the canvas and shows game over. If blue lost, the winner sprite becomes
                // RedWins. Destroying this spawner stops further Update calls.
                Destroy(GameObject.Find("Canvas"));
                Instantiate(GameOver);
                if (player == 1) GameObject.Find("Win").GetComponent<SpriteRenderer>().sprite = RedWins;
                Destroy(gameObject);
                break;
            case 1:
                // At one health, that player's first heart (RH_ or BH_) shows empty and the second
                // shows full.
                GameObject.Find(colors[player] + "_1").GetComponent<SpriteRenderer>().sprite = emptyHealth;
                GameObject.Find(colors[player] + "_2").GetComponent<SpriteRenderer>().sprite = fullHealth;
                StopAllCoroutines();
                StartCoroutine(Countdown());
                break;
        }
    }

    private int TurnToInt()
    {
        // Red maps to 0 and blue to 1, matching the order of Bars, Health and ButtonsListLists.
        if (redTurn) return 0;
        return 1;
    }
    
    private void SetupSceneObject(Object dataSource, GameObject transformSource)
    {
        SceneObject SceneObj = Instantiate(ScenePrefabObject).GetComponent<SceneObject>();
        // Parenting to the button lets SceneObject.Start zero the local position, placing the
        // option on that button.
        SceneObj.transform.SetParent(transformSource.transform);
        SceneObj.name = dataSource.name;
        SceneObj.objectRenderer.sprite = dataSource.GetObjectImage();
        SceneObj.worseObjects = dataSource.GetWorseObjects();
    }
    
    public void PopSound()
    {
        // Plays this object's AudioSource; SceneObject calls it when an option is picked.
        GetComponent<AudioSource>().Play();
    }
}
