/*
 * Renders a string as a row of sprite glyphs. Each character is matched by name to a font sprite
 * and placed as a child renderer, left to right. The container is then shifted to align the row.
 * Start clears the object's own sprite, but its color still tints the glyphs.
 */
using UnityEngine;


public class TextLabel : MonoBehaviour {
	
	public enum TextFieldAlign
	{
		LEFT,
		CENTER,
		RIGHT		
	}
	
	
	public TextFieldAlign align=TextFieldAlign.CENTER;
	public string defText=string.Empty;
	public Sprite[] fontSprites;
	public int spritesLayerOrder=1;
	
	[HideInInspector]
	public float summWidth;
	
	GameObject digitsConteiner;
	SpriteRenderer spriteRenderer;
	
	// Use this for initialization
	void Start () {
				
		spriteRenderer=GetComponent<SpriteRenderer>();
		if(spriteRenderer!=null)
			spriteRenderer.sprite=null;
	}
	
	string[] names;
	public Sprite GetChar(string charName)
	{
		
			// The name table is built once, on the first lookup.
			if(names==null)
			{
				names=new string[fontSprites.Length];
				for(int ii=0;ii<names.Length;ii++)
					names[ii]=fontSprites[ii].name;
			}
			
			return fontSprites[System.Array.IndexOf(names,charName)];
	}
	
	public void SetText(string wordStr)
	{
		print("SetText"+wordStr);
		
		
		wordStr=string.Empty+wordStr;
			
		
		// Each call destroys the previous glyph container, so the text is replaced rather than
		// appended.
		Destroy(digitsConteiner);
		digitsConteiner=new GameObject("Word");
		
		digitsConteiner.transform.parent=transform;  
		digitsConteiner.transform.localScale=new Vector3(1,1,1);
		digitsConteiner.transform.localPosition=Vector3.zero;
		
		summWidth=0;
		foreach(char ch in wordStr)
		{
			float curCW=0;
			
			if(ch==' ')
			{
				curCW=0.3f;
				summWidth+=curCW;
			}else
			{
				SpriteRenderer srend=new GameObject().AddComponent<SpriteRenderer>();
				srend.sprite=GetChar(ch.ToString());
				srend.sortingOrder=spritesLayerOrder;
				if(spriteRenderer!=null)
					srend.color=spriteRenderer.color;
				srend.transform.parent=digitsConteiner.transform;
				srend.transform.localScale=new Vector3(1,1,1);
				
				// The advance is the sprite width plus 20% spacing, divided by 100; a 50-pixel
				// glyph advances (50+10)/100 = 0.6.
				curCW=(srend.sprite.rect.width+srend.sprite.rect.width*0.2f)/100;
				
				srend.transform.localPosition=Vector3.right*(summWidth);
				
				summWidth+=curCW;
			}
			
			// Alignment is reapplied after every character, so the last pass uses the full width;
			// for example, centering a row 2.4 wide shifts it by -1.2.
			if(align==TextFieldAlign.CENTER)
				digitsConteiner.transform.localPosition=new Vector2(-summWidth/2,0);
			else if(align==TextFieldAlign.RIGHT)
				digitsConteiner.transform.localPosition=new Vector2(-summWidth+curCW,0);
			
			
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
