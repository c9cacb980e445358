using UnityEngine;

//Used by the ObjectFetcher to contain released objects 
public class ReferenceContainerScript : MonoBehaviour
{
    void Awake()
    {
        // Inactive and persistent, so pooled children stay hidden and survive scene changes.
        DontDestroyOnLoad(this.gameObject);
        this.gameObject.SetActive(false);
    }
}
