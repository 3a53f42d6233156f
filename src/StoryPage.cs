/*
 * Plays a dialogue story as a typewriter. Setting storyIndex loads every localized line whose key
 * contains "story<n>_" and prepares the first one. PageIn fades the page in, StartStory begins
 * typing, and Update reveals one more character per tick. A click finishes the current line at
 * once or moves to the next one, and running past the last line calls PageOut. PageOut fades the
 * page, tells a QuestPage parent to switch to its mission page, and finally calls OnLeave and
 * destroys the object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoryPage : SubPage
{
   private float _timePassed;

   private Image _imageCharacter;

   private Image _imageArrow;

   private Text _textCharacterName;

   private Text _textStory;

   private bool _isUpdateText;

   private int _shownLength;

   /// <summary>
   /// Index of the next line to show in listStoryString; it also advances past skipped lines.
   /// </summary>
   private int currentIndex;

   private string _stringText;

   private List<string> listStoryString;

   /// <summary>
   /// Seconds between revealed characters, about 1/30.
   /// </summary>
   private float duration = 0.033333335f;

   /// <summary>
   /// Write-only. For example, a value of 2 builds the key prefix "story2_".
   /// </summary>
   public int storyIndex
   {
      set
      {
         GetStoryListString("story" + value + "_");
         SetupContent();
      }
   }

   protected override void Awake()
   {
      base.Awake();
      _imageCharacter = base.transform.Find("ImageStoryBg/ImageCharacter").GetComponent<Image>();
      _imageArrow = base.transform.Find("ImageStoryBg/ImageArrow").GetComponent<Image>();
      _textCharacterName = base.transform.Find("ImageStoryBg/TextCharacterName").GetComponent<Text>();
      _textStory = base.transform.Find("ImageStoryBg/TextStory").GetComponent<Text>();
   }

   protected override void Start()
   {
      base.Start();
      // From() moves the arrow up from 100 units lower to its set position, looping forever.
      // SetUpdate(true) keeps it moving while time is paused. The arrow stays hidden until a line
      // finishes typing.
      _imageArrow.transform.DOLocalMoveY(-100f, 0.5f).From().SetUpdate(true)
         .SetLoops(-1);
      _imageArrow.gameObject.SetActive(value: false);
   }

   protected override void Update()
   {
      base.Update();
      // Unscaled time keeps typing going when Time.timeScale is 0. The tick that calls UpdateText
      // resets the timer without adding that frame's delta.
      if (!(_timePassed < duration))
      {
         _timePassed = 0f;
         UpdateText();
      }
      else
      {
         _timePassed += Time.unscaledDeltaTime;
      }
   }

   public override void PageIn(float duration = 0.5f, float delay = 0f)
   {
      base.PageIn(duration, delay);
      // Clicks are blocked during the fade, which uses From() to rise from 0 to the current alpha.
      // StartStory turns input back on.
      _canvasGroup.blocksRaycasts = false;
      _canvasGroup.DOFade(0f, duration).From().SetDelay(delay)
         .OnComplete(StartStory);
   }

   public override void PageOut(float duration = 0.5f, float delay = 0f)
   {
      base.PageOut(duration, delay);
      _canvasGroup.DOFade(0f, duration).SetDelay(delay).OnComplete(FadeOutComplete);
      if (parentPage.GetType() == typeof(QuestPage))
      {
         QuestPage questPage = (QuestPage)parentPage;
         questPage.StoryChangeToMissionPage();
      }
   }

   public override void OnBtnClicked(Button button)
   {
      // A finished line advances to the next one; a line still typing is completed at once
      // instead.
      if (!_isUpdateText)
      {
         SetupContent();
         return;
      }
      _textStory.text = _stringText;
      // _isUpdateText stays true, so the next UpdateText pushes _shownLength past the length,
      // clamps it, stops typing and shows the arrow.
      _shownLength = _stringText.Length;
   }

   private void GetStoryListString(string key)
   {
      // Prefers the story table in the downloaded bundle and falls back to StoryLocalization
      // without it. Lines keep the dictionary's enumeration order.
      K_LanguageData k_LanguageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("StoryLanguageData", typeof(K_LanguageData)) as K_LanguageData;
      if (k_LanguageData != null)
      {
         List<string> list = new List<string>();
         Dictionary<string, string> dictionary = k_LanguageData.GetDictionary(K_Localization.language);
         foreach (string entryKey in dictionary.Keys)
         {
            if (entryKey.Contains(key) && dictionary.TryGetValue(entryKey, out string value))
            {
               list.Add(value);
            }
         }
         listStoryString = list;
      }
      else
      {
         listStoryString = StoryLocalization.GetStoryListString(key);
      }
   }

   private void UpdateText()
   {
      if (_isUpdateText)
      {
         _shownLength++;
         // For "Hi!" the shown text grows "H", "Hi", "Hi!"; on the third tick typing stops and the
         // arrow appears.
         if (_shownLength >= _stringText.Length)
         {
            _shownLength = _stringText.Length;
            _isUpdateText = false;
            _imageArrow.gameObject.SetActive(value: true);
         }
         _textStory.text = _stringText.Substring(0, _shownLength);
      }
   }

   private void SetupContent()
   {
      // Once every line has been used, the page leaves through PageOut.
      if (listStoryString.Count - 1 >= currentIndex)
      {
         string storyLine = listStoryString[currentIndex];
         // Lines have the form "name:text:sprite". Any ':' inside the text is kept, and a line
         // with fewer than three parts is skipped in favour of the next one.
         string[] storyStringSplit = storyLine.Split(':');
         string splitLog = "storyStringSplit.Length(" + storyStringSplit.Length + "): ";
         for (int i = 0; i < storyStringSplit.Length; i++)
         {
            splitLog = splitLog + "\n" + i + ": " + storyStringSplit[i];
         }
         Debug.Log(splitLog);
         if (storyStringSplit.Length >= 3)
         {
            _shownLength = 0;
            _imageArrow.gameObject.SetActive(value: false);
            _textCharacterName.text = storyStringSplit[0];
            // "Ann:Wait: what?:face1" splits into four parts, giving the name "Ann", the text
            // "Wait: what?" and the sprite "face1".
            _stringText = string.Join(":", storyStringSplit, 1, storyStringSplit.Length - 2);
            Debug.Log("_stringText: " + _stringText);
            Sprite sprite = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset(storyStringSplit[storyStringSplit.Length - 1], typeof(Sprite)) as Sprite;
            // A sprite name missing from the bundle falls back to one fixed sprite from the same
            // bundle.
            if (sprite == null)
            {
               sprite = (Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("storychar0254", typeof(Sprite)) as Sprite);
            }
            _imageCharacter.sprite = sprite;
            _imageCharacter.SetNativeSize();
            // The first line does not start typing here; StartStory starts it once the fade-in
            // completes.
            if (currentIndex != 0)
            {
               _isUpdateText = true;
            }
            currentIndex++;
         }
         else
         {
            currentIndex++;
            // The recursion skips a run of short lines until it reaches a usable line or the end
            // of the list.
            SetupContent();
         }
      }
      else
      {
         PageOut();
      }
   }

   private void StartStory()
   {
      _canvasGroup.blocksRaycasts = true;
      _isUpdateText = true;
   }

   private void FadeOutComplete()
   {
      OnLeave();
      UnityEngine.Object.Destroy(base.gameObject);
   }
}
