/*
 * Asset type holding an object's sprite and the objects it beats. Other code compares those
 * entries with the centre object by name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Object", menuName = "Object")]
public class Object : ScriptableObject
{
    [SerializeField] private Sprite _objectImage;
    [SerializeField] private ScriptableObject[] _worseObjects;
    
    public Sprite GetObjectImage()
    {
        return _objectImage;
    }
    public ScriptableObject[] GetWorseObjects()
    {
        return _worseObjects;
    }
}
