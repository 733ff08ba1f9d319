using UnityEngine;
using System;
using TMPro;

public class CreditsController : MonoBehaviour {

	public GameObject _creditObject;
	public TextAsset _creditsText;

	public float _creditsSpeed = 2.0f;
	public Sprite[] _logos;

	string[] creditLines;
	float offsetY;

	// Use this for initialization
	void Start () {

		int currentLine = 0;
		// Lines from CRLF files keep a trailing '\r', so a blank line arrives as "\r".
		creditLines = _creditsText.text.Split('\n');
		
        //Spawn an object and grab the TMP text component from it
		TextMeshPro text = (Instantiate<GameObject>(_creditObject)).GetComponent<TextMeshPro>();
		text.transform.parent = transform;


        //store all Fire Markers, then disable them


        GameObject[] markers = GameObject.FindGameObjectsWithTag("FireMarker");
        for(int i = 0; i <markers.Length; i ++)
        {
            markers[i].SetActive(false);
        }



		string newLabel = string.Empty;

		offsetY = transform.position.y;


		foreach (string line in creditLines) {

            if (line.StartsWith("<logo>"))
            {
                // if prefix is logo then check the number after it, example <logo>0 will get you index 0 in the array
                AddLogo(Convert.ToInt32(line.Split('>')[1].Substring(0, 1)));

            }
            //if at the end of one paragraph by checking for specific prefix, then we created the spawner to repeating this logic for the next paragraph
            else if (line == "\r" || line.StartsWith("-"))
            {
				// Consecutive separators do nothing while the block is empty.
				if(currentLine > 0)
                {
					text.text = newLabel;
					text.ForceMeshUpdate();
					// Advances 1.5 units per rendered line plus one spare line, so a 3-line block
					// adds 6.
					offsetY += (text.textInfo.lineCount + 1) * 1.5f;
					text.transform.position = new Vector3(0, offsetY, 0); // this is the height of the letters for now
					currentLine = 0;
					newLabel = string.Empty;
                    if (!line.StartsWith("-"))
                    {
                        text = (Instantiate<GameObject>(_creditObject)).GetComponent<TextMeshPro>();
                        text.transform.parent = transform;
                    }
					
				}
				
			} else {
                //if the line has the # prefix, we use it to set the string for Rich text colouring to create the red headers per title
                if (line.StartsWith("#")){
					string[] segs = line.TrimStart('#').Split('\t');
					// Header columns are tab-separated per language, and LanguageManager.language
					// picks one. A header replaces text gathered since the last separator.
					newLabel = "<color=#ff4444>" + segs[LanguageManager.language] + "</color>\n";
                    
				} else {
					newLabel += line + '\n';
				}

				currentLine++;
				
			}
		}

        //maintains the game playing state even in the credit roll
		Game.isPlaying = true;
	}
	
	void AddLogo (int index) {

		GameObject go = new GameObject("Logo");
		go.transform.parent = transform;
		SpriteRenderer sp = go.AddComponent<SpriteRenderer>();

		sp.sprite = _logos[index];
		sp.sortingLayerName = "SmallObjects";
		sp.sortingOrder = -5;

		// Places the logo at half its height plus 3 above the previous offset, then leaves 1.5
		// more before the next item.
		offsetY += sp.bounds.extents.y + 3; //3 is a buffer
		go.transform.position = new Vector3(0,offsetY,0); // this is the height of the letters for now
		offsetY += 1.5f;

	}
    void Update()
    {
        //based on the primary camera, we start the code below
        Camera.main.transform.position = new Vector3(0, Ground.Height() + Camera.main.orthographicSize, -10);
        // Ends once the camera passes the last placed item by 3 units, or on any cancel or jump.
        if(Camera.main.transform.position.y > offsetY + Camera.main.orthographicSize + 3 || FrontEndInput.inst.GetAnyCancelButton() || FrontEndInput.inst.GetAnyJumpButton())
        {
            LoadMainMenu();
        }

    }

	void LoadMainMenu () {

		AudioController.StopMusic ();
        Application.LoadLevel((int)SceneNumbers.sceneNos.SSSplash);
    }
}
