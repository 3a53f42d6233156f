/*
 * Holds one player's list attributes; ToString prints them for logging but leaves out
 * PlayerPositionSlot.
 */
using UnityEngine;

public class Player 
{
	public int Lv { get; set;}
	public int Id { get; set;}
	public string PlayerPosition { get; set;}
	public int PlayerPositionSlot { get; set; }
	public int Cost { get; set;}
	public int Rarety { get; set; }
	public string IconName { get; set;}
	public bool Owned { get; set; }

	public override string ToString (){
		string s = "[Player: Lv=" + Lv + ", Id=" + Id + ", PlayerPosition=" + PlayerPosition + ", Cost=" + Cost + ", Rarety="
			+ Rarety + ", IconName=" + IconName + ", Owned=" + Owned + "]";
		return s;
	}


}
