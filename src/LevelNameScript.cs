/*
 * Writes the loaded level's category name and number, such as "Easy 4", into the TextMesh on this
 * object whenever sceneLoaded arrives with a Level under "level".
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class LevelNameScript : MonoBehaviour {
    private TextMesh mesh;

    private void Awake()
    {
        mesh = gameObject.GetComponent<TextMesh>();
    }

    private void OnEnable()
    {
        NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, setText);
    }

    private void OnDisable()
    {
        NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, setText);
    }

    private void setText(Hashtable data)
    {
        Level tempLevel = (Level)data["level"];
        mesh.text = tempLevel.packageCategory.ToString() + " " + tempLevel.number.ToString();
    }
}
