/*
 * Draws one atlas frame on this object's material and moves it through x, y, z, scale and rotation
 * setters, which only mark state dirty; LateUpdate then applies that state to _transform. After
 * setPivot, _transform points at a new parent GameObject, so the setters move the pivot while the
 * sprite sits offset inside it. Child sprites are kept in a list whose order is their depth, and
 * each child's z is its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Sprite : MonoBehaviour
{
	public GameObject pivot {
		get{ return _pivot; }
	}

	void Start ()
	{
		InitDraw();
	}

	public virtual void InitDraw() {
		// When both fields are empty there is nothing to draw. Otherwise the sprite shows the
		// first frame of the range [startFrame, endFrame), so endFrame must be greater than
		// startFrame.
		if (atlasPath == string.Empty && atlasName == string.Empty) return;
		if (cam == null) cam = Camera.mainCamera;
		TextureAtlas textureAtlas = new TextureAtlas(atlasPath, atlasName);
		init(textureAtlas.texture, textureAtlas.GetAnimations(startFrame, endFrame)[0]);
	} 

	public void init(Texture texture, SubTexture rect) {
		renderer.material.mainTexture = texture as Texture;
		_texture = rect;

		float width = texture.width;
		float height = texture.height;
		float maxSize = rect.w > rect.h ? rect.w : rect.h;
		// The material shows a square window whose side is the rect's longer side. Example: a
		// 512x256 texture with rect x 64, y 32, w 100, h 50 gives maxSize 100, scale (0.195,
		// 0.391) and offset (0.125, -0.516).
		float texSize = maxSize  / width;
		// y counts down from the texture's top: in the example the window's v runs from -0.516 to
		// -0.125, which is 0.484 to 0.875 modulo 1, or 1 - 132/256 to 1 - 32/256.
		Vector2 offset = new Vector2( rect.x / width, (-rect.y - maxSize) / height);

		renderer.material.SetTextureScale ("_MainTex", new Vector2(texSize, maxSize / height));
		renderer.material.SetTextureOffset("_MainTex", offset);

		// The mask scale and offset map the rect's part of the square window to mask 0..1. For the
		// 100x50 rect, scale (1, 2) and offset (0, -1) put mask v 0..1 on the window's top half,
		// which is where the rect lies.
		offset.x = maxSize / rect.w;
		offset.y = maxSize / rect.h;
		renderer.material.SetTextureScale ("_Mask", offset);
		offset.x = (rect.w - maxSize)  / rect.w;
		offset.y = (rect.h - maxSize)  / rect.h;
		renderer.material.SetTextureOffset("_Mask", offset);
		// This points _transform back at the sprite itself, so calling init after setPivot makes
		// the setters move the sprite instead of the pivot.
		_transform = transform;

		_isInit = true;
	}

	public void centerPivotFromTexture(Pivot val) {
		setPivot(Pivot.TOP_LEFT, getPivotOffsetFromTexture(val));
	
	}

	private Vector3 getPivotOffsetFromTexture(Pivot val) {
		// Offsets are in units of the longer side, and w / 2 is integer division. Example: w 100,
		// h 50 with CENTER gives (-0.5, 0.25).
		float maxSize = _texture.w > _texture.h ? _texture.w : _texture.h;
		Vector3 b = Vector2.zero;
		switch (val)
		{
		case Pivot.TOP_LEFT:
			break;
		case Pivot.TOP_CENTER:
			b.x = -(_texture.w / 2) / maxSize;
			break;
		case Pivot.TOP_RIGHT:
			b.x = -_texture.w / maxSize;
			break;
		case Pivot.CENTER_LEFT:
			b.y = _texture.h / 2 / maxSize;
			break;
		case Pivot.CENTER:
			b.x = -(_texture.w / 2) / maxSize;
			b.y = _texture.h / 2 / maxSize;
			break;
		case Pivot.CENTER_RIGHT:
			b.x = -_texture.w / maxSize;
			b.y = _texture.h / 2 / maxSize;
			break;
		case Pivot.BOTTOM_LEFT:
			b.y = _texture.h / maxSize;
			break;
		case Pivot.BOTTOM_CENTER:
			b.x = -(_texture.w / 2) / maxSize;
			b.y = _texture.h / maxSize;
			break;
		case Pivot.BOTTOM_RIGHT:
			b.x = -_texture.w / maxSize;
			b.y = _texture.h / maxSize;
			break;
		default:
			break;
		}
		return b;
	}

	private Vector3 getPivotOffset(Pivot val) {
		Vector3 b = Vector2.zero;
		switch (val)
		{
		case Pivot.TOP_LEFT:
			b.x = 1;
			b.y = -1;
			break;
		case Pivot.TOP_CENTER:
			b.y = -1;
			break;
		case Pivot.TOP_RIGHT:
			b.x = -1;
			b.y = -1;
			break;
		case Pivot.CENTER_LEFT:
			b.x = 1;
			break;
		case Pivot.CENTER:
			break;
		case Pivot.CENTER_RIGHT:
			b.x = -1;
			break;
		case Pivot.BOTTOM_LEFT:
			b.x = 1;
			b.y = 1;
			break;
		case Pivot.BOTTOM_CENTER:
			b.y = 1;
			break;
		case Pivot.BOTTOM_RIGHT:
			b.x = -1;
			b.y = 1;
			break;
		default:
			break;
		}
		// Each axis is -1, 0 or 1, scaled by localScale. Example: TOP_LEFT with scale (2, 3) gives
		// (2, -3).
		b.x = b.x * transform.localScale.x;
		b.y = b.y * transform.localScale.y;
		return b;
	}
	
	public void setPivot(Pivot val) {
		if (_pivot == null) {
			_pivot = new GameObject(transform.name + "_pivot");
			_pivot.tag = "Pivot";
		}else {
			// A later call first undoes the earlier one: the sprite goes back to the pivot's
			// parent at the pivot's position, and the pivot is detached before it is placed again.
			transform.parent = _pivot.transform.parent;
			transform.position = _pivot.transform.position;
			_pivot.transform.parent = null;
		}
		_pivot.transform.parent = transform.parent;
		_pivot.transform.position = transform.position;
		// The pivot takes the sprite's old parent and world position, then the sprite becomes its
		// child at the offset, so the pivot point stays where the sprite was.
		transform.parent = _pivot.transform;
		transform.localPosition = getPivotOffset(val);
		_transform = _pivot.transform;
	}

	public void setPivot(Vector2 pos) {
		if (_pivot == null) {
			_pivot = new GameObject(transform.name + "_pivot");
			_pivot.tag = "Pivot";
		}else {
			transform.parent = _pivot.transform.parent;
			transform.position = _pivot.transform.position;
			_pivot.transform.parent = null;
		}
		_pivot.transform.parent = transform.parent;
		_pivot.transform.position = transform.position;
		transform.parent = _pivot.transform;
		transform.localPosition = pos;
		_transform = _pivot.transform;

	}

	public void setPivot(Pivot val, Vector2 offset) {
		if (_pivot == null) {
			_pivot = new GameObject(transform.name + "_pivot");
			_pivot.tag = "Pivot";
		}else {
			transform.parent = _pivot.transform.parent;
			transform.position = _pivot.transform.position;
			_pivot.transform.parent = null;
		}
		_pivot.transform.parent = transform.parent;
		_pivot.transform.position = transform.position;
		transform.parent = _pivot.transform;
		
		Vector3 b = getPivotOffset(val);
		b.x += offset.x;
		b.y += offset.y;
		transform.localPosition = b;
		_transform = _pivot.transform;
		
	}


	#region Container
	private List<Sprite> _childs;

	void  Awake () {
		_scale = Vector3.one;
		_rot =   Vector3.zero;
		_transform = transform;
		// x and y are pixels divided by screen width, so on a 640-wide screen x 320 becomes local
		// 0.5; z is divided by 100.
		size = Screen.width;
		_childs = new List<Sprite>();

	}

	void LateUpdate () {
		if (_isPos) {
			_pos = _transform.localPosition;
			_pos.x = _x / size;
			_pos.y = _y / size;
			_pos.z = _z / 100;
			_transform.localPosition = _pos;
		}
		if (_isScale) {
			_scale.x = _scaleX;
			_scale.y = _scaleY;
			_transform.localScale = _scale;
		}
		if (_isRotate) {
			_rot.z = _rotation;
			_transform.localRotation = Quaternion.Euler(_rot);
		}
		// The flags are cleared after each pass. Because the position is built from _x, _y and _z
		// together, setting only x still rewrites all three local components.
		_isPos = _isRotate = _isScale = false;

	}

	private void initDepth(Sprite sprite) {
		sprite.z = numChildren - 1;
	}

	private void initDepth(Sprite sprite, int index) {
		sprite.z = index;
	}

	private void refreshDepths() {
		int num = numChildren;
		for (int i=0; i<num; i++) {
			initDepth(_childs[i], i);
		}
	}


	public void addChild(Sprite sprite) {
		sprite.transform.parent = transform;
		if(_childs.Contains(sprite)) {
			_childs.Remove(sprite);
			refreshDepths();
		}
		_childs.Add(sprite);
		initDepth(sprite);
	}

	public void removeChild(Sprite sprite) {
		_childs.Remove(sprite);
		refreshDepths();
		// Destroy receives the Sprite component, so its GameObject stays in the hierarchy.
		Destroy (sprite);
	}

	public Sprite getChildAt(int index) {
		return _childs[index];
	}

	public Sprite getChildByName(string instanceName) {
		foreach (Sprite sprite in _childs) {
			if (sprite.instanceName == instanceName) return sprite;
		}
		return null;
	}

	public int setDepth(Sprite sprite, int index) {
		// Example: with 5 children, index 9 becomes 4, and that clamped index is the one returned.
		index = Mathf.Clamp(index, 0, numChildren - 1);
		_childs.Remove(sprite);
		_childs.Insert(index, sprite);
		refreshDepths();
		return index;
	}

	public int setDepth(string name, int index) {
		return setDepth(getChildByName(name), index);
	}

	public int getDepth(string index) {
		return getDepth(getChildByName(index));
	}

	public int getDepth(Sprite sprite) {
		return _childs.IndexOf(sprite);
	}

	public void swapDepths(Sprite sprite1, Sprite sprite2) {
		int	index1 = _childs.IndexOf(sprite1);
		int	index2 = _childs.IndexOf(sprite2);
		_childs.Remove(sprite1);
		_childs.Remove(sprite2);
		// Inserting at the lower index first keeps the higher index valid: swapping B and D in [A,
		// B, C, D] gives [A, D, C, B]. Only the list order changes here; z values stay as they
		// were.
		if (index1 < index2) {
			_childs.Insert(index1, sprite2);
			_childs.Insert(index2, sprite1);
		} else {
			_childs.Insert(index2, sprite1);
			_childs.Insert(index1, sprite2);
		}
	}

	public int numChildren {
		get { return _childs.Count; }
	}

	public string instanceName {
		get{ return _instanceName; }
		set{ _instanceName = value;}
	}

	public float x{
		get{ return _x; }
		set { 
			_x = value;
			_isPos = true;
		}
	}

	public float y{
		get{ return _y; }
		set { 
			_y = value; 
			_isPos = true;
		}
	}

	public float z{
		get{ return _z; }
		set { 
			_z = value; 
			_isPos = true;
		}
	}

	public float scaleX{
		get{ return _scaleX; }
		set { 
			_scaleX = value; 
			_isScale = true;
		}
	}

	public float scaleY{
		get{ return _scaleY; }
		set { 
			_scaleY = value; 
			_isScale = true;
		}
	}

	public float rotation{
		get{ return _rotation; }
		set { 
			_rotation = value; 
			_isRotate = true; 
		}
	}
	#endregion

	#region private and public fields

	private string _instanceName;

	private float _x;
	private float _y;
	private float _z;
	private float _scaleX = 1;
	private float _scaleY = 1;
	private float _rotation;

	private Vector3	_pos;
	private Vector3	_scale;
	private Vector3	_rot;

	private bool _isPos;
	private bool _isScale;
	private bool _isRotate;

	private GameObject _pivot;
	private Transform _transform;

	private SubTexture _texture;

	protected bool _isInit;
	
	private int size;
	
	public string atlasPath;
	public string atlasName;
	public int startFrame;
	public int endFrame;

	public Camera cam;
	#endregion
}
