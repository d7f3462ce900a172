/*
 * Reads an XML atlas from Resources at path + name, turns each SubTexture node into a SubTexture
 * in document order, and loads the atlas image from the same folder. A frame cursor, moved by
 * play, stop, gotoAndPlay, gotoAndStop and step, walks through subTextures and wraps at either
 * end.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class TextureAtlas {
	
	public Texture2D texture {get; private set;}
	public string imagePath {get; private set;}
	public List<SubTexture> subTextures {get; private set;}
	public int frame { get; private set; }

	
	public TextureAtlas (string path, string name) {
		TextAsset t = Resources.Load(path + name) as TextAsset;
		XmlDocument doc = new XmlDocument();
		// Keeps the parser from fetching any external DTD or entity.
		doc.XmlResolver = null;
		doc.LoadXml(t.text);
		XmlNode texture = doc.SelectSingleNode("TextureAtlas");
		imagePath = texture.Attributes.GetNamedItem ("imagePath").Value;
		string[] iPath = imagePath.Split('.');
		string test = "";
		// Drops the last dot-separated part and joins the rest without dots, since Resources.Load
		// takes paths without an extension: "sheet.png" gives "sheet" and "a.b.png" gives "ab".
		for (int i = 0; i < iPath.Length - 1; i++) {
			test += iPath[i];
		}
		imagePath = test;
		
		XmlNodeList textures = doc.SelectNodes("TextureAtlas/SubTexture");
		List<SubTexture> tt = new List<SubTexture>();
		foreach(XmlNode xmlNode in textures) {
			SubTexture sb = new SubTexture();
			tt.Add ( sb );
			sb.frame = tt.Count - 1;
			sb.name = xmlNode.Attributes.GetNamedItem("name").Value;
			// Each node needs name, x, y, w and h attributes, and int.Parse throws on text that is
			// not an integer.
			sb.x = int.Parse(xmlNode.Attributes.GetNamedItem("x").Value);
			sb.y = int.Parse(xmlNode.Attributes.GetNamedItem("y").Value);
			sb.w = int.Parse(xmlNode.Attributes.GetNamedItem("w").Value);
			sb.h = int.Parse(xmlNode.Attributes.GetNamedItem("h").Value);
		}
		
		subTextures = tt;
		
		this.texture = Resources.Load (path + imagePath) as Texture2D;
	}

	public List<SubTexture> GetAnimations() {
		return subTextures;
	}

	public List<SubTexture> GetAnimations(int start, int end) {
		// end is exclusive, so (2, 5) gives frames 2, 3 and 4.
		return subTextures.GetRange(start, end - start);
	}

	public SubTexture GetTexture(int frame) {
		return subTextures[frame];
	}

	public SubTexture GetTexture(string name) {
		int i = subTextures.Count;
		while (i > 0) if (subTextures[(--i)].name == name) return subTextures[i];
		return null;
	}

	private bool isPlay;
	private bool isReverse;
	
	public SubTexture subTexture() {
		return subTextures [frame];
	}
	
	public int x() {
		return subTexture ().x;
	}
	
	public int y() {
		return subTexture ().y;
	}
	public int w() {
		return subTexture().w;
	}
	
	public int h() {
		return subTexture().h;
	}
	
	public int nextFrame() {
		// Returns the frame from before the change and does not wrap, unlike step.
		return frame++;
	}

	public int prevFrame() {
		return frame--;
	}
	public void play() {
		isPlay = true;
	}
	public void stop() {
		isPlay = false;
	}
	public void gotoAndPlay(int frame) {
		isPlay = true;
		this.frame = frame;
	}
	
	public void gotoAndStop(int frame) {
		isPlay = false;
		this.frame = frame;
	}

	public int totalFrames() {
		return subTextures.Count;
	}

	public void step() {
		if (!isPlay) return;
		int l = totalFrames();
		if (!isReverse){
			frame++;
			// Wraps at both ends: with 4 frames, going forward from 3 gives 0, and going in
			// reverse from 0 gives 3.
			if (frame > l - 1) frame = 0;
		}else{
			frame--;
			if (frame < 0) frame = l - 1;
		}
	}
}
