/*
 * Builds a playable level from XML resources. SetupLevel reloads the episode's colour and
 * instruction data when the episode changes, then instantiates each level object from the level
 * file and applies its position, rotation and scale. It then tints platforms, mutes audio when
 * sound is off, and after short waits shows any power popup and the level's instruction popups.
 * fillColorList fills mListColorDetails and readInstructionData fills mListInstDetails; SetupLevel
 * reads both lists, so they must hold data before its object loop and instruction step run.
 * decreaseAlpha blinks the sprites an instruction names, and StopBlinking ends those blinks
 * through the shared colorBlink counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class ReadFullLevel : MonoBehaviour
{

    #region variableDeclaration

    /// <summary>
    /// Holds only the GamePlayObject added to the most recently instantiated level object; each
    /// loop pass overwrites it.
    /// </summary>
    private GamePlayObject GPO;
    /// <summary>
    /// Colour entries for the current episode, with channels already scaled to 0..1; SetupLevel
    /// only reads index 0, to tint platforms.
    /// </summary>
    private List<ObjectColorDetails> mListColorDetails;
    /// <summary>
    /// Instruction entries for every level of the current episode, in XML order; SetupLevel filters
    /// them by level number.
    /// </summary>
    private List<Instructions> mListInstDetails;

    /// <summary>
    /// Replaced with a new document on each SetupLevel run, so a previous level's XML is not kept.
    /// </summary>
    private XmlDocument xml = new XmlDocument();
    /// <summary>
    /// Static, so it is shared by every instance; SetupLevel compares it with episod_no to decide
    /// whether the colour and instruction lists are reloaded.
    /// </summary>
    public static int episod_id = 0;

    private int episod_no; //To Keep Info of The Cuttent Episode
    private int colorBlink = 0;
    #endregion 

    #region Main_Methods

    /// <summary>
    /// Removes the pool manager object by its scene name when this component starts.
    /// </summary>
    void Start()
    {
        Destroy(GameObject.Find("0_PoolManager_0"));
    }

    IEnumerator SetupLevel()
    {
        // FindChild only searches direct children, so gameplay_top and the three buttons below
        // must sit directly under their parents.
        GameObject gameplayScreen = GameObject.Find("main").transform.FindChild("gameplay_top").gameObject;
        gameplayScreen.transform.FindChild("pause").gameObject.SetActive(true);
        gameplayScreen.transform.FindChild("BtnPowers").gameObject.SetActive(true);
        gameplayScreen.transform.FindChild("p_Lables").gameObject.SetActive(true);

        // Twenty levels make one episode, rounded up: ID "21" gives 21 / 20 = 1.05, which becomes
        // episode 2, while ID "20" gives exactly 1.
        episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20.0f); //to know current episod

        // When the episode matches episod_id, the lists left by an earlier load on this component
        // are reused instead of re-read.
        if (episod_no != episod_id) //i.e entering new episod
        {
            fillColorList();
            readInstructionData();
        }
        scr_MC_Play.game_mode = 1;// mode is gameplay
        // Reset before any object is spawned; the value it holds after the later waits is what
        // gets displayed and copied to TOTALTARGETS.
        scr_MC_Play.zombiTarget = 0;

        xml = new XmlDocument();
        // The resource is found by level ID, so ID "21" loads Levels/Level-21, and ToString on the
        // loaded text asset yields its XML text.
        xml.LoadXml(Resources.Load("Levels/Level-" + LevelEditor.EditLevel_ID).ToString());
        // Each Object element must carry a name attribute and, in this order, three child nodes
        // for position, rotation and scale, each with x, y and z attributes.
        XmlNodeList xnList = xml.SelectNodes("Resources/Level/Object"); // to read all objects in xml		
        foreach (XmlNode xn in xnList)
        {
            XmlElement Element = (XmlElement)xn;

            GameObject PooledObject = null;

            // If loading or instantiating fails, only the name is printed and PooledObject stays
            // null, so the next block throws on its first access and its own catch logs the error
            // with the same name.
            try
            {
                PooledObject = (GameObject)Instantiate(Resources.Load("LC_Objects/" + Element.Attributes.GetNamedItem("name").InnerText));
                GPO = PooledObject.AddComponent<GamePlayObject>(); // to override editor methods.
            }
            catch
            {
                print(Element.Attributes.GetNamedItem("name").InnerText);
            }

            try
            {
                // For objects with children, every child is switched off while the transform is
                // set, and SetActiveRecursively then switches the object and all its descendants
                // back on.
                if (PooledObject.transform.childCount > 0)
                {
                    foreach (Transform t in PooledObject.transform)t.gameObject.active = false;

                    PooledObject.transform.position = new Vector3(float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("z").InnerText));
                    PooledObject.transform.localEulerAngles = new Vector3(float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("z").InnerText));
                    PooledObject.transform.localScale = new Vector3(float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("z").InnerText));

                    PooledObject.SetActiveRecursively(true);
                }
                else
                {
                    PooledObject.transform.position = new Vector3(float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("z").InnerText));
                    PooledObject.transform.localEulerAngles = new Vector3(float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("z").InnerText));
                    PooledObject.transform.localScale = new Vector3(float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("z").InnerText));
                }

               
                // Every tk2dSprite under a platform gets the first colour of the episode's list;
                // an episode with no colour entries makes the index throw, which the catch below
                // logs.
                if (PooledObject.tag == "PlatForm")
                {
                    tk2dSprite[] sprite = PooledObject.GetComponentsInChildren<tk2dSprite>();

                    foreach (tk2dSprite spr in sprite)
                    {
                        spr.color = new Color(mListColorDetails[0]._R, mListColorDetails[0]._G, mListColorDetails[0]._B, mListColorDetails[0]._A);
                    }
                }

                // The PoolObject component is removed from every object placed here, after it has
                // been positioned.
                Destroy(PooledObject.GetComponent<PoolObject>());
            }
            catch (Exception e)
            {
                MonoBehaviour.print(string.Empty + e + "Name of the error log is:::::::::::::::::: " + Element.Attributes.GetNamedItem("name").InnerText);
            }
        } 
        //to off audio
        if (s_SettingScreen.sound_status == 0)
        {
            // Only audio sources that exist at this moment are muted; anything spawned after this
            // loop keeps its own volume.
            foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)) as AudioSource[])
            {
                source.volume = 0;
            }
        }

        // Raised before the wait; showPopUp sets it back to 0 only when no power popup is shown,
        // so it stays 1 while a popup is up.
        scr_MC_Play.Pause_active = 1;
        yield return new WaitForSeconds(.5f);
        showPopUp();      

        // Instructions are matched on the numeric level ID, so an ID such as "08" still matches
        // level 8.
        if (mListInstDetails.Any(p => p._levelno == int.Parse(LevelEditor.EditLevel_ID)))
        {
            // Touch stays off while instruction popups are shown; any entry with an empty
            // description turns it back on in the else branch.
            scr_CannonMove.allowTouch = 0;
            // FindAll keeps the XML order, so popups are spawned in the order their entries appear
            // in the instruction file.
            List<Instructions> lstInst = mListInstDetails.FindAll(p => p._levelno == int.Parse(LevelEditor.EditLevel_ID));
            for (int i = 0; i < lstInst.Count; i++)
            {
                if (lstInst[i]._objectDis != string.Empty)
                {
                    GameObject goInst = PoolManager.Spawn("0_energy_popup");
                    // Shifts the popup's first child 2 units along local z before its components
                    // are added.
                    goInst.transform.GetChild(0).localPosition = goInst.transform.GetChild(0).localPosition + new Vector3(0, 0, 2);
                    goInst.AddComponent<scr_Instructions>();
                    goInst.AddComponent<GamePlayObject>(); //To Override Editor Methods
                    // SendMessage calls getDataList on every component of the spawned popup that
                    // defines it, passing this entry.
                    goInst.SendMessage("getDataList", lstInst[i]);
                }
                else scr_CannonMove.allowTouch = 1;

                if (lstInst[i]._objectName != string.Empty)
                {
                    // Every tk2dSprite under the named scene object starts its own blink
                    // coroutine; the object is looked up by name at this point, after all level
                    // objects exist.
                    tk2dSprite[] sprComponenet = GameObject.Find(lstInst[i]._objectName).GetComponentsInChildren<tk2dSprite>();
                    foreach (tk2dSprite sprite in sprComponenet)
                    {
                        StartCoroutine(decreaseAlpha(sprite));
                    }
                    // On level 35 only, the rigidbody attached to the first of those sprites is
                    // put to sleep.
                    if (int.Parse(LevelEditor.EditLevel_ID) == 35)
                        sprComponenet[0].rigidbody.Sleep();

                }
                else
                {
                    // On level 13, an entry with no object name blinks the sprite of every
                    // scr_Glass in the scene instead.
                    if (int.Parse(LevelEditor.EditLevel_ID) == 13)
                    {
                        scr_Glass[] scrGlass = FindObjectsOfType(typeof(scr_Glass)) as scr_Glass[];
                        foreach (scr_Glass glass in scrGlass)
                        {
                            StartCoroutine(decreaseAlpha(glass.GetComponent<tk2dSprite>()));
                        }
                    }
                }
            }
            yield return new WaitForSeconds(.5f);
            // Shows the target count after the extra half-second wait, and Commit pushes the new
            // text to the text mesh.
            scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
            scr_MC_Play.txtMTarget.Commit();
        }
        else
        {
            scr_CannonMove.allowTouch = 1;
            yield return new WaitForSeconds(.5f);
            scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
            scr_MC_Play.txtMTarget.Commit();
        }
        // Copies the current target count as the level total, after both branches have waited.
        scr_MC_Play.TOTALTARGETS = scr_MC_Play.zombiTarget;
    }

    /// <summary>
    /// Blinks a sprite by lowering green and blue towards 0 and raising them back, with red and
    /// alpha kept at 1. This runs 30 cycles of about 0.07 s per step. Each blink counts its own
    /// cycles; colorBlink is shared by every running blink, each new call resets it to 0 and
    /// StopBlinking ends them all through it.
    /// </summary>
    private IEnumerator decreaseAlpha(tk2dSprite sprite)
    {
        //decrease Alpha
        colorBlink = 0;
        // One cycle fades green and blue down and back up in 0.2 steps with a 0.07 s wait per
        // step, roughly a dozen waits, so 30 cycles last about 25 seconds.
        int cycles = 0;
        while (colorBlink < 30 && cycles < 30)
        {
            for (float ic = 1; ic >= 0; ic -= 0.2f)
            {
                // The sprite can be destroyed while the blink is running, so every colour change
                // checks for null first.
                if (sprite != null)
                {
                    sprite.color = new Color(1, ic, ic, 1);
                }
                yield return new WaitForSeconds(0.07f);
            }
            for (float dc = 0; dc <= 1; dc += 0.2f)
            {
                if (sprite != null)
                {
                    sprite.color = new Color(1, dc, dc, 1);
                }
                yield return new WaitForSeconds(0.07f);
            }

            if (sprite != null)
            {
                // Resets the sprite to plain white at the end of each cycle, so a blink stopped by
                // the counter leaves no tint behind.
                sprite.color = new Color(1, 1, 1, 1);
            }
            cycles++;
        }
    }

    private IEnumerator StopBlinking()
    {
        // Setting the counter to 30 lets each running blink finish its current cycle and exit.
        // After one second every coroutine on this component is stopped.
        colorBlink = 30;
        yield return new WaitForSeconds(1.0f);
        // StopAllCoroutines also stops SetupLevel on this component if it is still waiting.
        StopAllCoroutines();
    }

    private void showPopUp()
    {
        GameObject goPower;

        // Only the first matching level branch runs, and each branch needs a specific stored
        // value; a missing key reads as 0 and shows no popup.
        if (int.Parse(LevelEditor.EditLevel_ID) == 8 && PlayerPrefs.GetInt("power_1_unlocked") == 2)
        {
            goPower = PoolManager.Spawn("0_energy_popup");
            goPower.AddComponent<s_powerInstructions>();
            goPower.AddComponent<GamePlayObject>(); //To Override Editor Methods
            // ScaleFrom grows the popup from zero width and height back to its current scale over
            // 0.3 s, with a slight overshoot at the end.
            iTween.ScaleFrom(goPower, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
        }
        else if (int.Parse(LevelEditor.EditLevel_ID) == 14 && PlayerPrefs.GetInt("power_2_unlocked") == 2)
        {
            goPower = PoolManager.Spawn("0_energy_popup");
            goPower.AddComponent<s_powerInstructions>();
            goPower.AddComponent<GamePlayObject>(); //To Override Editor Methods
            iTween.ScaleFrom(goPower, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
        }
        else if (int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked") == 1)
        {
            goPower = PoolManager.Spawn("0_energy_popup");
            goPower.AddComponent<s_powerInstructions>();
            goPower.AddComponent<GamePlayObject>(); //To Override Editor Methods
            iTween.ScaleFrom(goPower, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
        }
        else if (int.Parse(LevelEditor.EditLevel_ID) == 32 && PlayerPrefs.GetInt("power_4_unlocked") == 2)
        {
            goPower = PoolManager.Spawn("0_energy_popup");
            goPower.AddComponent<s_powerInstructions>();
            goPower.AddComponent<GamePlayObject>(); //To Override Editor Methods
            iTween.ScaleFrom(goPower, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
        }
        else if (int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("power_5_unlocked") == 2)
        {
            goPower = PoolManager.Spawn("0_energy_popup");
            goPower.AddComponent<s_powerInstructions>();
            goPower.AddComponent<GamePlayObject>(); //To Override Editor Methods
            iTween.ScaleFrom(goPower, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
        }
        else scr_MC_Play.Pause_active = 0;

     
    }
    #endregion

    #region User_Defined_Methods

    /// <summary>
    /// Builds one Instructions entry for each child of every Level element in the current episode's
    /// Lab, tagged with that Level's No attribute.
    /// </summary>
    private void readInstructionData()
    {
        mListInstDetails = null;
        mListInstDetails = new List<Instructions>();

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(Resources.Load("Instruction").ToString());

        // The XPath selects Lab elements whose id equals episod_no, so episode 2 reads
        // Resources/Lab[@id=2]/Level.
        XmlNodeList xnList = xml.SelectNodes("Resources/Lab[@id=" + episod_no + "]/Level");
        foreach (XmlNode xIn in xnList)
        {
            XmlElement Element = (XmlElement)xIn;
            for (int i = 0; i < Element.ChildNodes.Count; i++)
            {
                // Constructor order is position (x, y at z -3), arrow position (x1, y1 at z 0),
                // hand position (x2, y2 at z -1.1), and then the rotate value.
                mListInstDetails.Add(new Instructions(
                    int.Parse(Element.Attributes.GetNamedItem("No").InnerText),
                    Element.ChildNodes.Item(i).Attributes.GetNamedItem("name").InnerText,
                    Element.ChildNodes.Item(i).Attributes.GetNamedItem("Discription").InnerText,
                    new Vector3(float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("x").InnerText),
                                 float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("y").InnerText), -3),
                    new Vector3(float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("x1").InnerText),
                                 float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("y1").InnerText), 0),
                    new Vector3(float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("x2").InnerText),
                                 float.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("y2").InnerText), -1.1f),
                    int.Parse(Element.ChildNodes.Item(i).Attributes.GetNamedItem("rotate").InnerText)
                    ));
            }
        }
    }

    /// <summary>
    /// Reads one colour per child of the current episode's Lab element, taking r, g, b and a from
    /// each child's first child node.
    /// </summary>
    private void fillColorList()
    {
        mListColorDetails = null;
        mListColorDetails = new List<ObjectColorDetails>();
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(Resources.Load("levelColor").ToString());
        XmlNodeList xnList = xml.SelectNodes("Resources/Lab[@id=" + episod_no + "]");
        foreach (XmlNode xIn in xnList)
        {
            XmlElement Element = (XmlElement)xIn;
            for (int i = 0; i < Element.ChildNodes.Count; i++)
            {
                // Channels are stored from 0 to 255 in the XML and divided by 255 here, so r="255"
                // becomes 1.0 and r="128" about 0.502.
                mListColorDetails.Add(new ObjectColorDetails(
                    Element.ChildNodes.Item(i).Attributes.GetNamedItem("name").InnerText,
                        float.Parse(Element.ChildNodes.Item(i).FirstChild.Attributes.GetNamedItem("r").InnerText) / 255.0f,
                            float.Parse(Element.ChildNodes.Item(i).FirstChild.Attributes.GetNamedItem("g").InnerText) / 255.0f,
                                float.Parse(Element.ChildNodes.Item(i).FirstChild.Attributes.GetNamedItem("b").InnerText) / 255.0f,
                                    float.Parse(Element.ChildNodes.Item(i).FirstChild.Attributes.GetNamedItem("a").InnerText) / 255.0f
                    ));
            }
        }
    }


    #endregion
}

/// <summary>
/// Holds one named colour parsed by fillColorList.
/// </summary>
class ObjectColorDetails
{
    #region Variables_Decleration

    public string _objectName;

    /// <summary>
    /// Colour channels in the 0..1 range used by Unity's Color, after division by 255 in
    /// fillColorList.
    /// </summary>
    public float _R;
    public float _G;
    public float _B;
    public float _A;

    #endregion

    public ObjectColorDetails() { }

    public ObjectColorDetails(string objectName, float R, float G, float B, float A)
    {
        _objectName = objectName;
        _R = R;
        _G = G;
        _B = B;
        _A = A;
    }


}

/// <summary>
/// Holds one instruction entry parsed by readInstructionData for a single level.
/// </summary>
public class Instructions
{
    #region Variables_Decleration

    /// <summary>
    /// Level number taken from the Level element's No attribute; SetupLevel compares it with the
    /// parsed level ID.
    /// </summary>
    public int _levelno;
    /// <summary>
    /// Scene object to blink; an empty string skips the lookup.
    /// </summary>
    public string _objectName;
    /// <summary>
    /// An empty description means no popup is spawned for this entry and touch is re-enabled.
    /// </summary>
    public string _objectDis;
    /// <summary>
    /// Popup position from x and y, with z fixed at -3.
    /// </summary>
    public Vector3 _Position;
    /// <summary>
    /// From x1 and y1, with z fixed at 0.
    /// </summary>
    public Vector3 _arrowPosition;
    /// <summary>
    /// Read from the rotate attribute as a whole number.
    /// </summary>
    public int _arrowRotation;
    /// <summary>
    /// From x2 and y2, with z fixed at -1.1.
    /// </summary>
    public Vector3 _handPosition;
    #endregion

    public Instructions() { }

    /// <summary>
    /// The hand position comes before the arrow rotation in the argument list but is assigned last.
    /// </summary>
    public Instructions(int leveno, string objname, string objectDis, Vector3 Position, Vector3 arrowPosition, Vector3 handPosition, int arrowRotation)
    {
        _levelno = leveno;
        _objectName = objname;
        _objectDis = objectDis;
        _Position = Position;
        _arrowPosition = arrowPosition;
        _arrowRotation = arrowRotation;
        _handPosition = handPosition;
    }
}
