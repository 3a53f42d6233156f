/// <summary>
/// Title and message popup for an error whose close sends the request again.
/// </summary>
public class PopupRetry : PopupTitleMessage
{
}
