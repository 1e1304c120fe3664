/*
 * Each physics step, scrolls the main texture offset by speed when speed is nonzero. Unless
 * colorStyle is None, it also sets a tint: colors[colorIndex] scaled by colorClock / colorTime,
 * written to _Color for shaders ShaderManager.IsDiffuse accepts and to _TintColor otherwise.
 */
using UnityEngine;

public class ShaderRoll : MonoBehaviour {
	public enum ColorStyle{
		None,
		Cover,
		Over
	}
	public enum ColorType{
		Once,
		Pinpong,
		Loop,
		PingpongLoop
	}
	public Vector2 speed;
	public ColorStyle colorStyle;
	public ColorType colorType;
	public float colorTime;
	public Color[] colors;
	int colorIndex;
	float colorClock;
	Vector2 offset;
	
	void Start(){
		offset = renderer.material.GetTextureOffset("_MainTex");
	}
	
	void FixedUpdate(){
		if(speed != Vector2.zero){
			offset += speed * Time.deltaTime;
			renderer.material.SetTextureOffset("_MainTex", offset);
		}
		UpdateColor();
	}
	
	/// <summary>
	/// mask光
	/// </summary>
	void UpdateColor(){
		switch(colorStyle){
		case ColorStyle.None:
			return;
		}
		// Example: colorClock 0.5 with colorTime 1 gives half of the selected colour.
		Color color = colors[colorIndex] * (colorClock / colorTime);
		if(ShaderManager.IsDiffuse(renderer.material.shader)){
			renderer.material.SetColor("_Color", color);
		}else{
			renderer.material.SetColor("_TintColor", color);
		}
		UpdateColorClock();
	}
	
	/// <summary>
	/// 更新颜色钟
	/// </summary>
	void UpdateColorClock(){
		if(colorTime == 0){ return; }
		switch(colorType){
		case ColorType.PingpongLoop:
			// PingPong over length 1 sweeps colorClock from 0 up to 1 and back every 2 seconds of
			// game time.
			colorClock = Mathf.PingPong(Time.time, 1);
			break;
		}
	}
}
