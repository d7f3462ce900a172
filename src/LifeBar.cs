/*
 * Draws a health bar whose Bar child is scaled on x by value out of 100 every frame. SetTeam picks
 * the red or blue mask child and its texture path. At zero or below, the bar switches to
 * translucent shaders, alpha textures and a dimmed name label. It switches back once value rises
 * above zero.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour 
{
	public float value;
	
    private Transform _bar;
	private Transform _maskBlue;
	private Transform _maskRed;
	private Transform _mask;
    
    public Transform _name;

	private string _maskName;

	public bool isDisable = false;
    void Awake()
    {
        _bar = transform.FindChild("Bar");

		_maskBlue = _bar.FindChild ("Mask");
		_maskRed = _bar.FindChild ("OtherMask");

		_mask = _maskRed;
    }

	/// <summary>
	/// Team 0 shows the red mask and every other team value shows the blue one; the texture path
	/// stored here is the one Enable and Disable load.
	/// </summary>
	public void SetTeam(int team)
	{
		if(team == 0)
		{	
			_maskBlue.gameObject.SetActive(false);

			_mask = _maskRed;

			_maskName = "UI/HUD/lifebar_red";
		}
		else 
		{
			_maskRed.gameObject.SetActive(false);

			_mask = _maskBlue;

			_maskName = "UI/HUD/lifebar_blue";
		}
	}

	public void Enable()
	{
		// Update calls this every frame, so the flag limits the shader and texture swap to an
		// actual change of state.
		if(!isDisable) return;

		float alpha = 1.0f;

		Color color = _name.renderer.material.color;
		color.a = alpha;
		_name.renderer.material.color = color;

		renderer.material.shader = Shader.Find ("Unlit/Texture");
		_mask.renderer.material.shader = Shader.Find ("Unlit/Texture");

		renderer.material.mainTexture = Resources.Load ("UI/HUD/lifebar_bg", typeof(Texture2D)) as Texture2D;
		_mask.renderer.material.mainTexture = Resources.Load (_maskName, typeof(Texture2D)) as Texture2D;

		isDisable = false;
	}
	
	public void Disable()
	{
		if(isDisable) return;

		float alpha = 0.3f;

		Color color = _name.renderer.material.color;
		color.a = alpha;
		_name.renderer.material.color = color;

		renderer.material.shader = Shader.Find ("Unlit/Transparent");
		_mask.renderer.material.shader = Shader.Find ("Unlit/Transparent");
		
		renderer.material.mainTexture = Resources.Load ("UI/HUD/lifebar_bg_alpha", typeof(Texture2D)) as Texture2D;
		_mask.renderer.material.mainTexture = Resources.Load (_maskName + "_alpha", typeof(Texture2D)) as Texture2D;

		isDisable = true;
	}

    void Start ()
    {
	}
	
	void Update () 
	{
		Vector3 temp = _bar.transform.localScale;
		// For example, value 75 gives an x scale of 0.75, and values above 100 stretch the bar
		// past full.
		temp.x = value / 100.0f;
		_bar.transform.localScale = temp;

		if(value <= 0.0f)
			Disable();
		else
			Enable();
        
	}
}
