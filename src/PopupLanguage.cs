/// <summary>
/// Language choice. The caller reads the tapped button: ButtonChinese, ButtonVietnam, or any
/// other for English.
/// </summary>
public class PopupLanguage : Popup
{
}
