/*
 * Keeps a screen-space label over a footballer. Each frame it projects the footballer's "ui
 * position" child onto the canvas, hides itself when the apparent size is off or the ball is far
 * away, and re-sorts itself so that nearer labels draw on top. Setting footballer fills in the
 * name and background, and ShowNote pops a localized speech bubble for two seconds. Awake looks up
 * the canvas and MatchInfo by object name, and Start needs footballer to be set already.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

// 依據玩家設定顯示文字宣言或是聲音
public class FootballerUI : MonoBehaviour{

    /// <summary>
    /// The main camera's distance from the world origin at Start; later frames compare against it
    /// to get the scale factor f.
    /// </summary>
    private float _referenceCameraDistance;
    private Transform _uiPosition;
    private Canvas _canvas;
    private CanvasGroup _canvasGroup;
    private Image _imageShootNote;
    private Text _textName;
    private Text _textNote;
    private Image _imageBG;
    private Slider _sliderStamina;

    private MatchInfo _matchInfo;

    public Sprite spritePlayerBG;
    public Sprite spriteOppoBG;

    public enum NoteType {
        kShoot, // 射門
        kAttack, // 進攻
        kDefend, // 防守
    }

    /// <summary>
    /// When set, the next visible frame snaps to the target instead of easing; it clears once the
    /// label sits exactly on the target.
    /// </summary>
    private bool _resetPosition;

    private FootballerBase _footballer;
    // 設定對應操作對象
    public FootballerBase footballer {
        set {
            // Refreshes the name and background at once, so assign this only after Awake has found
            // the child components.
            _footballer = value;
            UpdateContent();
        }
        get {
            return _footballer;
        }
    }

    void Awake () {
        _canvas = GameObject.Find("CanvasMG").GetComponent<Canvas>();
        _matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _imageBG = transform.Find("ImageBG").GetComponent<Image>();
        _textName = transform.Find("TextName").GetComponent<Text>();
        _imageShootNote = transform.Find("ImageShootNote").GetComponent<Image>();
        _sliderStamina = transform.Find("SliderStamina").GetComponent<Slider>();
        _textNote = _imageShootNote.transform.Find("Text").GetComponent<Text>();
    }

    void Start () {
        _uiPosition = footballer.transform.Find("ui position");
        _referenceCameraDistance = Vector3.Distance(Vector3.zero, Camera.main.transform.position);
        
        _imageShootNote.gameObject.SetActive(false);

        transform.localScale = Vector3.one;
    }

    void Update () {
        Vector3 position = _uiPosition.position;
        // The label height is pinned at y = 4 whatever the child's own height is.
        position.y = 4;
        // f is the squared ratio of the reference distance to the current distance: a reference of
        // 20 and a current distance of 25 give 400/625 = 0.64, which hides the label.
        float f = _referenceCameraDistance * _referenceCameraDistance / Vector3.SqrMagnitude(position - Camera.main.transform.position);
        float sqrDistanceToBall = 0f;
        if (_matchInfo != null)
        {
            Football ball = footballer.matchInfo.football;
            sqrDistanceToBall = Vector3.SqrMagnitude(footballer.transform.position - ball.transform.position);
        }

        // Shown only when 0.7 ≤ f ≤ 1.3 and the footballer is within 10 units of the ball (100
        // squared); the negated tests also hide it when f is NaN.
        if(!(f >= 0.7f) || !(f <= 1.3f) || !(sqrDistanceToBall <= 100))
        {
            _canvasGroup.alpha = 0;
        }
        else
        {
            Vector3 pos = WorldToUI(position);
            
            if(Vector3.Distance(pos, transform.position) == 0){
                _resetPosition = false;
            }

            // Snapping after a hidden frame stops the label from gliding in from a stale position.
            if(_resetPosition || _canvasGroup.alpha == 0){
                transform.position = pos;
            }
            else{
                // At 60 fps, 10 × deltaTime moves about a sixth of the remaining gap each frame.
                transform.position = Vector3.Lerp(transform.position, pos, 10 * Time.deltaTime);
            }
            
            _canvasGroup.alpha = 1;

            // Nearer footballers have a larger f and so a higher sibling index, which places their
            // labels later in draw order.
            int siblingId = Mathf.RoundToInt(f * 10000);
            GetComponent<RectTransform>().SetSiblingIndex(siblingId);
            
            if(_sliderStamina != null && footballer != null && footballer.footballerData != null){
                // Shows current stamina as a fraction of the footballer's total.
                _sliderStamina.value = footballer.stamina/footballer.footballerData.totalStamina;
            }
        }
    }

    private void UpdateContent () {
        _textName.text = footballer.footballerData == null ? string.Empty : footballer.footballerData.name;
        // Exact type match: only FootballerPlayer itself gets the player background, and
        // subclasses get the opponent one.
        _imageBG.sprite = footballer.GetType() == typeof(FootballerPlayer) ? spritePlayerBG : spriteOppoBG;
    }

    /// <summary>
    /// Projects through the main camera to a screen point, then onto the canvas plane; if that
    /// projection fails, the world point is returned unchanged.
    /// </summary>
    public Vector3 WorldToUI(Vector3 point) {
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, point);
        Vector3 result;
        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas.transform as RectTransform, screenPoint, _canvas.worldCamera, out result))
        {
            point = result;
        }
        return point; 
    }

    public void ResetPosition () {
        _resetPosition = true;
    }

    // 顯示言語泡泡
    public void ShowNote(NoteType noteType){
        // While a bubble is showing, further calls are ignored: the text is not changed and the
        // timer is not restarted.
        if(!_imageShootNote.gameObject.activeSelf){
            switch(noteType){
                case NoteType.kShoot :
                    _textNote.text = K_Localization.Get("lblUnderstand");
                break;
                case NoteType.kAttack :
                    _textNote.text = K_Localization.Get("lbAttact");
                break;
                case NoteType.kDefend :
                    _textNote.text = K_Localization.Get("lbDefend");
                break;
            }
            
            _imageShootNote.gameObject.SetActive(true);
            // HideNote is called by name after 2 seconds.
            Invoke("HideNote", 2f);
        }
    }

    // 隱藏言語泡泡
    public void HideNote(){
        _imageShootNote.gameObject.SetActive(false);
    }
}
