/*
 * Plays the opening sequence with iTween, whose oncomplete names the next method to call on this
 * object. Start creates the player as a child, then Show moves the launcher in over 2 seconds.
 * Emit detaches the player, starts fast map movement and pulls the launcher back over 3 seconds.
 * End destroys the launcher and restores the player's wings. The static state tracks the phase,
 * and IsStage stays true until End.
 */
using UnityEngine;

public class Launcher : MonoBehaviour
{	
	Vector3 end = new Vector3(0,5,-24);
	Vector3 start = new Vector3(0,5,-50);
	public static StateEnum state = StateEnum.Start;
	void Start()
	{
		CreatePlayer();
		Show();
	}
	void Show()
    {
        SecurityCamera.ChangeCamera("Camera Move"); //镜头焦点到动态
        SecurityCamera.currentScript.TransfromTowards("Camera 2", "Camera Player", 2.0f);
        state = StateEnum.Start;
        //飞机进去
        iTween.MoveTo(gameObject, iTween.Hash("position", end, "time", 2.0f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "Emit"));
    }
    void Emit()
    {
        SecurityCamera.currentScript.TransfromTowards("Camera Player", "Camera Player", 0.5f);
        state = StateEnum.Emit;
        Map.me.SetFastMove(3,0,2);//发地图快速移动
        // The launcher is about to fly back, so the player must stop following it.
        Player.Instance.transform.parent = null;
        iTween.MoveTo(gameObject, iTween.Hash("position", start, "time", 3.0f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "End"));
        //让主角看起来在移动
        Player.Instance.ComeInStage();
    }
    void End()
    {
        SecurityCamera.currentScript.CameraTowards("Camera Player", "Main Camera", 1.5f);
        state = StateEnum.End;
        DestroyObject(this.gameObject);
		if(Teach.IsFirstTeaching() && !Sound.isFast)
		{
		}
		Player.Instance.ChangeWings(Player.wingType);
    }
    public static bool IsStage(){return state != StateEnum.End;}
	public void CreatePlayer()
	{
		// The player is parented here so it rides along with the launcher until Emit detaches it.
		if(Player.Instance) return;
		Object temp = Resources.Load("Prefabs/Player/Player");
		GameObject obj = Instantiate(temp,transform.position + new Vector3(0,4,0),transform.rotation) as GameObject;
		obj.name = "Player";
		obj.transform.parent = transform;
		Player.Instance.enabled = true;//显示Behaviour组件
		MainScript.me.role = Player.Instance;
	}
	public enum StateEnum{Start,Emit,End}
}
