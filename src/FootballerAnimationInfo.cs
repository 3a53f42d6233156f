/*
 * Builds a table of each animation clip on a footballer's Animator, holding its named animation
 * events and the world position of one hip joint at each event's time, and stores that table as
 * XML under Assets/Resources. When built from an Animator, each clip is posed at every event time
 * so the joint position can be read. When loaded from XML, only the public lists come back, so
 * Init has to run afterwards to refill the private name dictionaries. Clip and event lookups by
 * name log an error and return null when the name is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

[XmlRoot("FootballerAnimationInfo")]
public class FootballerAnimationInfo {
    public class FootballerAnimationEvent {
        public string name;
        public float time;
        public double footballPosX;
        public double footballPosY;
        public double footballPosZ;

        public FootballerAnimationEvent() {
        }

        public FootballerAnimationEvent(AnimationEvent animationEvent, Vector3 footballPosition) {
            name = animationEvent.stringParameter;
            time = animationEvent.time;

            double outValue;
            // Each float goes through its string form and is parsed as a double, so the stored
            // value is the decimal the float prints as. If parsing fails, that component is stored
            // as 0.
            footballPosX = double.TryParse(footballPosition.x.ToString(), out outValue) ? outValue : 0;
            footballPosY = double.TryParse(footballPosition.y.ToString(), out outValue) ? outValue : 0;
            footballPosZ = double.TryParse(footballPosition.z.ToString(), out outValue) ? outValue : 0;
        }

        /// <summary>
        /// XmlSerializer skips get-only properties, so the XML holds only the three double fields
        /// and this vector is rebuilt from them on every read.
        /// </summary>
        public Vector3 footballPosition {
            get {
                return new Vector3((float)footballPosX, (float)footballPosY, (float)footballPosZ);
            }
        }
    }

    [XmlRootAttribute("FootballerAnimationEvent")]
    public class FootballerAnimationClip {
        public string name;
        public FootballerAnimationEvent animationEventFinish;

        [XmlArray("FootballerAnimationEvents")]
        [XmlArrayItem("FootballerAnimationEvent")]
        public List<FootballerAnimationEvent> listAnimationEvent = new List<FootballerAnimationEvent>();

        /// <summary>
        /// This dictionary is private, so it is not serialized. It is filled either by the Animator
        /// constructor or by Init after loading.
        /// </summary>
        private Dictionary<string, FootballerAnimationEvent> _dictAnimationEvent = new Dictionary<string, FootballerAnimationEvent>();

        public FootballerAnimationClip() {
        }

        public FootballerAnimationClip(AnimationClip animationClip, Animator animator) {
            name = animationClip.name;

            // The position recorded for every event of this clip is taken from this child
            // transform.
            Transform footballTransform = animator.transform.Find("main/lowerbody/hip/joint5");

            foreach (AnimationEvent animationEvent in animationClip.events) {
                // If several events share a stringParameter, only the first one is kept.
                if (_dictAnimationEvent.ContainsKey(animationEvent.stringParameter)) {
                    continue;
                }

                // This poses the animator's GameObject at the event time, so the joint position
                // read next belongs to that frame. It must come before the position is read.
                animationClip.SampleAnimation(animator.gameObject, animationEvent.time);

                FootballerAnimationEvent helperAnimationEvent = new FootballerAnimationEvent(animationEvent, footballTransform.position);

                _dictAnimationEvent.Add(animationEvent.stringParameter, helperAnimationEvent);
                listAnimationEvent.Add(helperAnimationEvent);
            }
        }

        /// <summary>
        /// Call this once after deserialization. Dictionary.Add throws if an event name repeats in
        /// the list or if Init runs twice. animationEventFinish is set only here, and when several
        /// names contain "AniFinish" the last one wins.
        /// </summary>
        public void Init() {
            foreach (FootballerAnimationEvent animationEvent in listAnimationEvent) {
                _dictAnimationEvent.Add(animationEvent.name, animationEvent);

                if(animationEvent.name.Contains("AniFinish")) {
                    animationEventFinish = animationEvent;
                }
            }
        }

        public FootballerAnimationEvent GetEvent(string eventName) {
            if (_dictAnimationEvent.ContainsKey(eventName)) {
                return _dictAnimationEvent[eventName];
            }

            Debug.LogError("Error Occur: " + name + " : " + eventName);

            return null;
        }
    }

    /// <summary>
    /// This is set only by the Animator constructor, so it stays null on an instance loaded from
    /// XML.
    /// </summary>
    Animator _animator;
    Dictionary<string, FootballerAnimationClip> _dictAnimationClips = new Dictionary<string, FootballerAnimationClip>();

    [XmlArray("FootballerAnimationClips")]
    [XmlArrayItem("FootballerAnimationClip")]
    public List<FootballerAnimationClip> listAnimationClips = new List<FootballerAnimationClip>();

    public FootballerAnimationInfo() {
    }

    public FootballerAnimationInfo(Animator animator) {
        _animator = animator;
        UpdateContent();
    }

    /// <summary>
    /// A clip whose name is already registered is skipped, so only the first of any duplicates has
    /// its events initialized.
    /// </summary>
    public void Init() {
        foreach (FootballerAnimationClip animationClip in listAnimationClips) {
            if (_dictAnimationClips.ContainsKey(animationClip.name)) {
                continue;
            }

            _dictAnimationClips.Add(animationClip.name, animationClip);

            animationClip.Init();
        }
    }

    /// <summary>
    /// A controller can list the same clip more than once; the dictionary check keeps one entry per
    /// clip name. Without an animator, nothing changes.
    /// </summary>
    protected void UpdateContent() {
        if (_animator == null) {
            return;
        }

        _dictAnimationClips.Clear();

        foreach (AnimationClip animationClip in _animator.runtimeAnimatorController.animationClips) {
            if (_dictAnimationClips.ContainsKey(animationClip.name)) {
                continue;
            }

            FootballerAnimationClip helperAnimationClip = new FootballerAnimationClip(animationClip, _animator);

            listAnimationClips.Add(helperAnimationClip);

            _dictAnimationClips.Add(animationClip.name, helperAnimationClip);
        }
    }

    public FootballerAnimationInfo.FootballerAnimationClip GetAnimationInfoHelperClip(string name) {
        if (_dictAnimationClips.ContainsKey(name)) {
            return _dictAnimationClips[name];
        }

        Debug.LogError("Error Occur: " + name);

        return null;
    }

    /// <summary>
    /// The XmlTextWriter writes into memoryStream, and BaseStream returns that same stream, so
    /// ToArray holds the full UTF-8 XML.
    /// </summary>
    static string SerializeObject(FootballerAnimationInfo pObject) {
        string xmlizedString = null;

        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(FootballerAnimationInfo));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, pObject);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        xmlizedString = Util.UTF8ByteArrayToString(memoryStream.ToArray());

        return xmlizedString;
    }

    static object DeserializeObject(string pXmlizedString) {
        XmlSerializer xs = new XmlSerializer(typeof(FootballerAnimationInfo));
        MemoryStream memoryStream = new MemoryStream(Util.StringToUTF8ByteArray(pXmlizedString));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        // The serializer reads the bytes straight from memoryStream.
        return xs.Deserialize(memoryStream);
    }

    static void CreateXML(string data) {
        StreamWriter writer;
        // The path is relative to the working directory. An existing file is deleted and written
        // again, so each save replaces the previous data.
        FileInfo t = new FileInfo("Assets/Resources/FootballerAnimationInfoData.xml");
        if (!t.Exists) {
            writer = t.CreateText();
        } else {
            t.Delete();
            writer = t.CreateText();
        }
        writer.Write(data);
        writer.Close();
        Debug.Log("File written.");
    }

    static string LoadXML() {
        // This loads the asset named after the file that CreateXML writes.
        TextAsset data = (TextAsset)Resources.Load("FootballerAnimationInfoData", typeof(TextAsset));
        if (data != null) {
            return data.text;
        }

        Debug.LogError("Cannot Load FootballerAnimationInfoData File");

        return null;
    }

    public static FootballerAnimationInfo CreateInstanceFromXML() {
        // Deserialization has to come before Init, because the lookups are empty until Init runs.
        FootballerAnimationInfo footballerAnimationInfo = (FootballerAnimationInfo)DeserializeObject(LoadXML());

        footballerAnimationInfo.Init();

        return footballerAnimationInfo;
    }

    public void SaveToXML() {
        // Only the public clip list, with its events and their positions, ends up in the file.
        CreateXML(SerializeObject(this));
    }
}
