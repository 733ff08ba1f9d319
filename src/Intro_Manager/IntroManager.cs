using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using TMPro;


/// <summary>
/// Plays a two-sided dialogue before a round and starts the round when it ends or when no
/// conversation fits. Single player picks by character and progress. Multiplayer picks at random
/// among conversations whose speakers match the characters in the game.
/// </summary>
public class IntroManager : MonoBehaviour
{
    public Image panel;
    public Image dropShadow;
    public Image leftImage;
    public Image rightImage;
    public Image leftArrow;
    public Image rightArrow;
    public TextMeshProUGUI textArea;
    private Text leftUIText;
    private Text rightUIText;

    private Dictionary<string, int> characterNames = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by character name plus "Normal", "Happy", "Shocked" or "Angry". A line's mood
    /// attribute must be exactly one of these words.
    /// </summary>
    private Dictionary<string, Sprite> moods = new Dictionary<string, Sprite>();
    private Game game;
    public TextAsset[] singlePlayerText;
    public TextAsset[] multiplayerText;

    //allows us to set character expressions in the Unity editor
    public CharacterMoodSprites[] moodSprites;

    private string leftSpeaker;
    private string rightSpeaker;
    private Conversation currentConversation;

    private int currentLine = 0;
    private int currentConv=0;

    private List<Conversation> conversations = new List<Conversation> ();
    private XmlDocument allConversations;
    
	//script-specific implementation of xml serialisation
	public class Conversation
	{
        [XmlAttribute("id")]
        public string id;
	    [XmlElement("speakers")]
		public string[] speakers;
		[XmlElement("line")]
		public ConversationLine[] lines;	
	}
    //optimised by making it a struct rather than a class
    public struct ConversationLine
    {
        [XmlAttribute("speaker")]
		public string speaker;
		[XmlAttribute("mood")]
        public string mood;
		[XmlText]
        public string dialogue;
    }

    void Awake()
    {
        // Without Game.inst, moods stays empty and game and allConversations stay null, so
        // StartIntro would throw.
        if (Game.inst == null)
        {
            return;
        }
        //sets up the necessary dictionaries for expressions
        int characterIndex = 0;
        // moodSprites must not be longer than Game.inst.characters. Duplicate character names make
        // Add throw.
        foreach (CharacterMoodSprites c in moodSprites)
        {
            moods.Add(Game.inst.characters[characterIndex].name + "Normal", c.neutral);
            moods.Add(Game.inst.characters[characterIndex].name + "Happy", c.happy);
            moods.Add(Game.inst.characters[characterIndex].name + "Shocked", c.shocked);
            moods.Add(Game.inst.characters[characterIndex].name + "Angry", c.angry);
            characterIndex++;
        }

        game = FindObjectOfType<Game>();
        allConversations = new XmlDocument();
        // A null resolver stops LoadXml from fetching external DTDs or entities.
        allConversations.XmlResolver = null;
    }

    /// <summary>
    /// Returns -1 when no character matches. NextLine indexes characters with the result, so every
    /// speaker must be a character name.
    /// </summary>
    int GetCharacterIndex(string charName)
    {
        for (int i = 0; i < game.characters.Length; i++)
        {
            if (game.characters[i].name == charName) return i;
        }
        // could not find
        return -1;
    }

    //loads and sets up the first conversation in the queue
    public void StartIntro()
    {
        if(Game.inst.isSinglePlayer)
        {
            // The key is the character name, an underscore and the progress number. It must equal
            // a Conversation id attribute.
            string key = Game.inst.characters[SaveLoad.inst.SinglePlayerCharacterIndex].name + "_" + SaveLoad.inst.SinglePlayerProgress.ToString();
            currentConversation = LoadConversation(key);
            if (currentConversation == null)
            {
                Debug.LogWarning("No valid conversations found, quitting intro manager");
                ClearAll();
                TriggerGame();
                return;
            }
        }
        else
        {
            LoadConversations();
            if (conversations.Count == 0)
            {
                Debug.LogWarning("No valid conversations found, quitting intro manager");
                ClearAll();
                TriggerGame();
                return;
            }
            currentConversation = conversations[Random.Range(0, conversations.Count)];
        }

        leftSpeaker = currentConversation.lines[0].speaker;
        rightSpeaker = currentConversation.lines[1].speaker;
        leftImage.sprite = moods[leftSpeaker + currentConversation.lines[0].mood];
        rightImage.sprite = moods[rightSpeaker + "Normal"];
        NextLine();

        // Clears Unity's input axes and buttons for this frame, so held input is not read as an
        // advance.
        Input.ResetInputAxes();
    }

    // Allows us to dynamically return only nodes corresponding to our num players, without needing a struct that covers every possible player combination
    XmlDocument NodeListToXmlDoc(XmlNodeList nodeList, XmlNode documentRoot)
    {
        // The root is imported without children, then each selected node is copied deep. The
        // result has the original root holding only the chosen conversations.
        XmlDocument retDoc = new XmlDocument();
        XmlNode dialogueEl = retDoc.ImportNode(documentRoot, false);
        retDoc.AppendChild(dialogueEl);
        for (int i = 0; i < nodeList.Count; i++)
        {
            dialogueEl.AppendChild(retDoc.ImportNode(nodeList[i], true));
        }
        return retDoc;
    }

    Conversation LoadConversation(string conversationID)
    {
        // The whole text asset is parsed on every call. LanguageManager.language must index a
        // valid entry.
        allConversations.LoadXml(singlePlayerText[LanguageManager.language].text);

        XmlSerializer serializer = new XmlSerializer(typeof(Conversation));

        XmlNode nodeConversation = allConversations.SelectSingleNode(string.Format("//Conversation[@id='{0}']", conversationID));
        if(nodeConversation == null)
        {
            return null;
        }

        XmlNodeReader docReader = new XmlNodeReader(nodeConversation);
        // The node itself is deserialized as the root, so its element name must be Conversation.
        return (Conversation)serializer.Deserialize(docReader);
    }

    //loads all conversations from multiplayer dialogue
    void LoadConversations()
    {
        allConversations.LoadXml(multiplayerText[LanguageManager.language].text);

        // XmlSerializer expects a List<Conversation> root named ArrayOfConversation, so the
        // multiplayer document's root must carry that name.
        XmlSerializer serializer = new XmlSerializer(typeof(List<Conversation>));

        string retrieveFromDoc = string.Empty;

        //grabs every conversation with one of the characters in the game in it
        foreach (string charName in Game.inst.charactersInGame)
        {
            retrieveFromDoc += string.Format("//speakers[text()='{0}']/..", charName);
        }
        XmlNodeList nodesToAccept = allConversations.SelectNodes(retrieveFromDoc);
        
        // NodeListToXmlDoc dynamically converts whatever nodes we pass in into a valid XmlDocument we can deserialise from
        XmlDocument pluckedNodes = NodeListToXmlDoc(nodesToAccept, allConversations.DocumentElement);

        //retrieves conversations with the exact number of characters in game in the speakers list
        nodesToAccept = pluckedNodes.SelectNodes(string.Format("//*[count(speakers)={0}]", Game.inst.charactersInGame.Length));

        // Rebuilt under the original root, so the deserializer sees only the count-filtered
        // conversations.
        pluckedNodes = NodeListToXmlDoc(nodesToAccept, allConversations.DocumentElement);

        XmlNodeReader filteredDocReader = new XmlNodeReader(pluckedNodes);

        // Replaces any list loaded earlier. An empty result leads StartIntro to skip straight to
        // the round.
        conversations = (List<Conversation>)serializer.Deserialize(filteredDocReader);
    }

    //set up enable/disable arrows availability
    void enableArrow(Image arrow, bool enable)
    {
        arrow.enabled = enable;
        // The arrow's parent must have an Image; the two are always toggled together.
        arrow.transform.parent.GetComponent<Image>().enabled = enable;
    }

    //loads up the next line of conversation
    void NextLine()
    {   
        // if the CONVERSATIONLINE index is ODD: RIGHT CHARACTER TALKS
        if (currentLine % 2 == 1)
        {
            //finds the relevant talking sprite
            rightImage.sprite = moods[currentConversation.lines[currentLine].speaker + currentConversation.lines[currentLine].mood];

            //if conversation switches sides it triggers a DOTween
            if(currentConversation.lines[currentLine].speaker != rightSpeaker)
            {
                // Odd lines go to the right side. When a different character takes that side, its
                // image slides in from world x 1542 over 0.6 seconds.
                rightImage.rectTransform.DOMoveX(1542f, 0.6f).From();
            }
            
            enableArrow(rightArrow, true);
            enableArrow(leftArrow, false);
            rightSpeaker = currentConversation.lines[currentLine].speaker;
            textArea.text = currentConversation.lines[currentLine].dialogue;
            // Forces a mesh update so lineCount reflects the new text in this frame. Multi-line
            // right-side text is then left-aligned, and single lines right-aligned.
            textArea.ForceMeshUpdate();

            // Temporary text alignment fix while image dynamic T_T
            if(textArea.textInfo.lineCount > 1)
                textArea.alignment = TextAlignmentOptions.TopLeft;
            else
                textArea.alignment = TextAlignmentOptions.TopRight;
        }
        else
        {
            leftImage.sprite = moods[currentConversation.lines[currentLine].speaker + currentConversation.lines[currentLine].mood];
            enableArrow(rightArrow, false);
            enableArrow(leftArrow, true);

            if (currentConversation.lines[currentLine].speaker != leftSpeaker)
            {
                leftImage.rectTransform.DOMoveX(-1542f, 0.6f).From();
            }

            leftSpeaker = currentConversation.lines[currentLine].speaker;
            textArea.text = currentConversation.lines[currentLine].dialogue;

            // Temporary text alignment fix while image dynamic T_T
            textArea.alignment = TextAlignmentOptions.TopLeft;
        }
        
        // The panel and both arrows take the speaker's player colour.
        Color col = Game.inst.characters[GetCharacterIndex(currentConversation.lines[currentLine].speaker)].playerColor;
        panel.color = col;
        rightArrow.color = col;
        leftArrow.color = col;
        // After the last line, currentLine equals lines.Length, which Update treats as the end.
        currentLine++;
    }

    public void ClearAll()
    {
        Destroy(this.gameObject);
    }

	//moves the game to its next phase
	private void TriggerGame()
	{
        Game.inst.currentGame.StartRound();
	}

    //looks for player input so the conversation can advance
    void Update()
    {
        if (FrontEndInput.inst.GetAnyJumpButton())
        {
            // The press after the last line starts the round, then destroys this object, which
            // also ends Update.
            if (currentLine == currentConversation.lines.Length)
            {
                TriggerGame();
                AudioController.Play("menu_characterselect");
                ClearAll();
            }
            else
            {
                AudioController.Play("menu_select");
                NextLine();
            }
        }
    }
}
