/*
 * Drives a loading screen as a state machine. SetState(Show) reveals the plant and background,
 * rewinds the "louding" animation and subscribes OnShowed, which switches to Drak2Light. In that
 * state Update lights the line children from black to white one after another. When the last child
 * finishes, OnLighted switches to Halo and starts Scene.LoadSceneAsync, and FixedUpdate then fades
 * the halo children's alpha.
 */
using UnityEngine;

public class Loader : MonoBehaviour{
	public enum LoaderState{
		Init,
		Close,
		Show,
		Drak2Light,
		Halo,
		Light2Drak
	}
	/// <summary>
	/// Starts at Init, the first enum value, so the first SetState(Init) call changes nothing.
	/// </summary>
	LoaderState state;
	private Transform line;
	private Transform guang;
	private Transform plant;
	private Transform bg;
	private Transform tiao;
	private Material[] lineMaterials;
	private Index rotate;
	private Index[] dark2linght;
	private Index halo;
	
	void Start(){
		line = transform.FindChild("line");
		guang = transform.FindChild("guang");
		plant = transform.FindChild("plant");
		bg = transform.FindChild("BG");
		tiao = transform.FindChild("tiao");
		InitLineMaterials();
	}
	
	/// <summary>
	/// 配置线材质
	/// </summary>
	private void InitLineMaterials(){
		//材质
		lineMaterials = new Material[line.childCount];
		// Each line child gets its own copy of the first child's material, set to black, so
		// per-child colour changes in UpdateDark2Light stay independent.
		Material draked = line.GetChild(0).renderer.material;
		for (int i = 0; i < line.childCount; i++)
		{
			lineMaterials[i] = new Material(draked);
			lineMaterials[i].SetColor("_Color", Color.black);
			line.GetChild(i).renderer.material = lineMaterials[i];
		}
	}
	
	void Update(){
		switch(state){
		case LoaderState.Drak2Light:
			UpdateDark2Light();
			break;
		}
	}
	
	void FixedUpdate(){
		switch(state){
		case LoaderState.Halo:
			UpdateHalo();
			break;
		}
	}
	
	/// <summary>
	/// 更新状态
	/// </summary>
	/// <param name='state'>
	/// 状态值
	/// </param>
	public void SetState(LoaderState state){
		// Setting the current state again returns early, so its setup, such as adding the
		// animation event and subscribing OnShowed, is not repeated.
		if(this.state == state){ return; }
		this.state = state;
		// Any accepted state change reactivates the loader object.
		gameObject.active = true;
		switch(state){
		case LoaderState.Show:
			plant.gameObject.SetActiveRecursively(true);
			bg.gameObject.SetActiveRecursively(true);
			
			GameAnimation.Rewind(animation, "louding");
			AnimationClip animationClip = animation["louding"].clip;
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.functionName = "OnAnimationEvent";
			// The event fires at the clip's start and calls OnAnimationEvent on this object's
			// components.
			animationEvent.time = 0;
			animationClip.AddEvent(animationEvent);
			
			AnimationListener animationListener = GetComponent<AnimationListener>();
			animationListener.animationHandler += OnShowed;
			break;
		case LoaderState.Drak2Light:
			rotate = new Index(0, 1.5f);
			dark2linght = new Index[line.childCount];
			for(int i = 0; i < line.childCount; i ++){
				dark2linght[i] = new Index(0, 2.0f);
			}
			line.gameObject.SetActiveRecursively(true);
			break;
		case LoaderState.Halo:
			halo = new Index(0, 0.5f);
			guang.gameObject.SetActiveRecursively(true);
			break;
		}
	}
	
	/// <summary>
	/// 暗到亮过渡
	/// </summary>
	private void UpdateDark2Light(){
		if(rotate == null){ return; }
		
		float amount = rotate.LackTime();//越来越大
		float interval = 1.0f / line.childCount;
		for(int i = 0; i < line.childCount; i ++){
			Index index = dark2linght[i];
			Transform child = line.GetChild(i);
			// Child i starts lighting once rotate's amount reaches i times interval. With 4
			// children the interval is 0.25, so child 0 starts at once and child 2 starts at
			// amount 0.5.
			if(amount >= i * interval && !index.IsLast){
				index.SetLast();
			}
			if(index.IsLast){
				// Only the last child's end triggers OnLighted, and the resulting Halo state stops
				// Update from calling this method.
				if(i == line.childCount - 1 && index.IsEnd()){
					index.End();
					OnLighted();
				}
				child.renderer.material.SetColor("_Color", Color.white * index.LackTime());
				index.ToChange(Time.deltaTime);
			}
		}
		for(int i = 0; i < tiao.childCount; i ++){
			Transform child = tiao.GetChild(i);
			child.renderer.material.SetColor("_Color", Color.white * rotate.LackTime());
		}
		rotate.ToChange(Time.deltaTime);
	}
	
	/// <summary>
	/// 光环
	/// </summary>
	private void UpdateHalo(){
		for(int i = 0; i < guang.childCount; i ++){
			Transform child = guang.GetChild(i);
			Color color = child.renderer.material.GetColor("_Color");
			// Keeps each halo child's RGB and replaces only its alpha with halo.LackTime().
			child.renderer.material.SetColor("_Color", new Color(color.r, color.g, color.b, halo.LackTime()));
		}
		halo.ToChange(Time.deltaTime);
	}
	
	/// <summary>
	/// OnAnimation
	/// </summary>
	private void OnShowed(){
		SetState(LoaderState.Drak2Light);
	}
	
	/// <summary>
	/// OnLighted
	/// </summary>
	private void OnLighted(){
		SetState(LoaderState.Halo);
		Scene.LoadSceneAsync();
	}
}
