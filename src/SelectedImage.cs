using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Image ) )]
public class SelectedImage : MonoBehaviour
{
    Text    _textNumber;

    void Awake()
    {
        // Expects a child named "Text"; SetNumber throws without it.
        _textNumber         = transform.Find("Text").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    public void SetNumber( int number )
    {
        // For example, 7 shows as "7".
        _textNumber.text = number.ToString();
    }
}
