/*
 * Makes a picked option leave its button, grow and fly to the centre, then compare itself with the
 * spawner's current object. If its worse list names that object, it takes the centre and the turn
 * passes. Otherwise it falls away, the active player loses health, and that player gets fresh
 * options with full timers.
 */
using DG.Tweening;
using UnityEngine;

public class SceneObject : MonoBehaviour
{
    public ScriptableObject[] worseObjects;
    [SerializeField] private ParticleSystem _PlaceParticles;
    public SpriteRenderer objectRenderer;

    private void Start()
    {
        transform.localPosition = Vector2.zero;
    }

    public void PlaceOnCenter()
    {
        // ButtonAnimation tweens the parent, so it must run before the object is unparented.
        ButtonAnimation();
        ObjectSpawner objectSpawner = GameObject.Find("Object Manager").GetComponent<ObjectSpawner>();
        objectSpawner.PopSound();
        transform.parent = null;
        transform.DOScale(new Vector2(2,2), 1f);
       transform.DOMove(Vector2.zero, 0.6f).SetEase(Ease.InOutBack).OnComplete(() =>
       {
           Instantiate(_PlaceParticles);
           Camera.main.GetComponent<CameraShake>().ShakeCamera();
           GetComponent<AudioSource>().Play();
           // On a name match the old centre falls and this becomes current, before a respawn with
           // a turn flip.
           foreach(var _worseObject in worseObjects)
               if (objectSpawner.currentObject.name == _worseObject.name)
               {
                   objectSpawner.currentObject.GetComponent<SceneObject>().Fall();
                   objectSpawner.currentObject = gameObject;
                   objectSpawner.SpawnRandomObjects(true);
                   return;
               }
           // On no match this option falls and the active player loses one health. Options respawn
           // without flipping the turn, and both bars refill.
           Fall();
           if (objectSpawner.redTurn) objectSpawner.Health[0]--;
           else objectSpawner.Health[1]--;
           objectSpawner.SpawnRandomObjects(false);
           for (int i = 0; i < 2; i++)
                objectSpawner.Bars[i].value = 1000;
           objectSpawner.StartCoroutine(objectSpawner.Countdown());
       });
    }

    private void ButtonAnimation()
    {
        transform.parent.DOPunchScale(new Vector2(0.2f, 0.2f), 2f);
    }
    
     /// <summary>
     /// Fades alpha to 0 over 2 seconds, then destroys the object. It is marked failedObject so a
     /// respawn skips it, and the added Rigidbody2D lets gravity pull it down while fading.
     /// </summary>
     private void Fall() {
        Color CurColor = gameObject.GetComponent<SpriteRenderer>().color;
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 1;
        gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(CurColor.r, CurColor.g, CurColor.b, 0.0f), 2f). OnComplete(() => {
            transform.DOKill();
            Destroy(gameObject);
        });
        GameObject.Find("Object Manager").GetComponent<ObjectSpawner>().failedObject = gameObject;
        gameObject.AddComponent<Rigidbody2D>();
    }
}
