/*
 * Gives derived behaviours a shared handler that logs a team position edit reply as null, as
 * success when error_code is 0, or with the server's code and description.
 */
using UnityEngine;
using SimpleJSON;

public class RequestBaseCallBack : MonoBehaviour
{
    protected void OnTeamListPositionEditDone(JSONNode jsonNode)
    {
        if(jsonNode == null)
            Debug.Log("null team syn");
        else if(jsonNode["error_code"].AsInt == 0)
        {
            Debug.Log("update team position success");
        }   
        else
        {
            Debug.Log(string.Format("error {0} , error_description {1}",jsonNode["error_code"].AsInt,(string)jsonNode["error_description"]));
        }
    }    
}
