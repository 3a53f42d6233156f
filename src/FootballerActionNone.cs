/// <summary>
/// An action with no footballer that adds nothing to the base action.
/// </summary>
public class FootballerActionNone : FootballerAction
{
	public FootballerActionNone() : base(null) {
		
	}
}
