/*
 * Drives one six-faced puzzle piece. orientation holds its face colour ids, or negated blocker
 * texture indices after ConvertPieceToBlocker. rotateGamePiece shrinks the piece, resets it to a
 * plain frame, draws new colours with CreateColorMapping and paints them with AssignColorsToSides.
 * It then regrows the piece, and ScaleUp clears the shared scalingCube flag when the growth
 * completes. Start must run first, because Update and SetFrameTexture use thisRenderer.
 * matchedcolor is shared by every piece and is forwarded to ExplodingCube when an explosion
 * spawns.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GamePieceScript : MonoBehaviour {
	
	public static int matchedcolor;
	/// <summary>
	/// Colour ids are 1-based, so id n reads colorValues[n-1]. Index 8 paints black sides and index
	/// 9 tints blockers, so at least ten entries are needed.
	/// </summary>
	public Color[] colorValues;
	public Texture2D[] CBATextures;
	public Texture2D[] blockerTextureList;

	public bool blockerCrackedThisTurn = false;
	public GameObject explosionParticle;
	public GameObject dustParticle;
	
	public int[] position;
	public int[] orientation;

	public static int White = 1;
	public static int Orange = 2;
	public static int Yellow = 3;
	public static int Green = 4;
	public static int Blue = 5;
	public static int Red = 6;	
	public static int Purple = 7;
	public static int Aqua = 8;
	
	public static int Brick = 100;
	public static int BrokenBrick = 101;
	
	public static string id;
	
	public static int puzzleSize;
	private int maxRotation = 4;
	
	public static PuzzleMovement PuzzleMovementScript;
	
	public static bool scalingCube = false;
	
	//colors
	public static int[] texture0 = new int[] {1, 2, 3, 4, 5, 6};
	/// <summary>
	/// Each row is the previous one rotated left by one place.
	/// </summary>
	public static int[] texture1 = new int[] {2, 3, 4, 5, 6, 1};
	public static int[] texture2 = new int[] {3, 4, 5, 6, 1, 2};
	public static int[] texture3 = new int[] {4, 5, 6, 1, 2, 3};
	public static int[] texture4 = new int[] {5, 6, 1, 2, 3, 4};
	public static int[] texture5 = new int[] {6, 1, 2, 3, 4, 5};

	//colors end
	
	public static float scaleSpeed = .25f;
	
	public bool panTexture = false;
	public float scrollSpeed = 0.5f;
	
	public MeshRenderer thisRenderer;
	
	public Texture2D[] frameTextures;
	
	public Color[] powerUpColors;
	
	public virtual void  Awake (){
	}
	
	// Use this for initialization
	public virtual void Start (){
		// Every piece repeats this lookup and stores the result in the same static field.
		PuzzleMovementScript = GameObject.Find("MainPuzzle").GetComponent<PuzzleMovement>();
		thisRenderer = (MeshRenderer) gameObject.GetComponent(typeof(MeshRenderer));	
	}
	
	// Update is called once per frame
	public virtual void Update (){
		if(panTexture == true) {
			float offset = Time.time * scrollSpeed;        
			// Only the last material, the frame, scrolls. It moves diagonally by scrollSpeed
			// texture units per second.
			thisRenderer.materials[thisRenderer.materials.Length-1].SetTextureOffset ("_MainTex", new Vector2(offset, offset));
		}
   }
   
   /// <summary>
   /// Frame index 0 is the plain frame: panning stops, the offset is reset and the tint is grey. In
   /// that case colorIndex is never read, which is why rotateGamePiece can pass -1.
   /// </summary>
   public virtual void SetFrameTexture ( int powerUpTextureIndex  ,   int colorIndex  ){
   		thisRenderer.materials[thisRenderer.materials.Length-1].mainTexture = frameTextures[powerUpTextureIndex];
   		if(powerUpTextureIndex == 0){
   			panTexture = false;
   			thisRenderer.materials[thisRenderer.materials.Length-1].SetTextureOffset ("_MainTex", new Vector2(0, 0));
   			thisRenderer.materials[thisRenderer.materials.Length-1].color = Color.grey;
   		}
   		else{
   			thisRenderer.materials[thisRenderer.materials.Length-1].color = powerUpColors[colorIndex];
   			panTexture = true;
   		}
   }
	
	public virtual IEnumerator rotateGamePiece (){
		
		// The shrink takes scaleSpeed seconds, and the textures and colours below are swapped
		// while it runs. The wait further down lets it finish before the regrowth starts.
		iTween.ScaleTo(gameObject, new Hashtable { {"scale", new Vector3(0, 0, 0)}, {"time", scaleSpeed} });
		
		gameObject.tag = "PuzzlePiece";
		
		// This removes any blocker or colour-blind pattern textures left on the faces.
		foreach (Material material in thisRenderer.materials) {
			material.mainTexture = frameTextures[0];
		}
		
		SetFrameTexture(0, -1);
		
		CreateColorMapping();
		
		AssignColorsToSides();
	
		yield return new WaitForSeconds (scaleSpeed);
		
		// When the growth completes, iTween calls ScaleUp. ScaleUp sets the exact 0.5 scale and
		// clears scalingCube.
		iTween.ScaleTo(gameObject, new Hashtable { {"scale", new Vector3(.5f, .5f, .5f)}, {"time", scaleSpeed}, {"oncomplete", "ScaleUp"} });
		
	}
	
	public virtual void ScaleUp (){
		
		print ("ScalingUp");
		
		gameObject.transform.localScale = new Vector3(.5f, .5f, .5f);
		
		scalingCube = false;
		
	}

   
   public virtual void CreateColorMapping (){
   		// In levels 0 to 5, one colour may appear on two faces.
   		bool firstLevels = MenuAndStats.levelNumber < 6;
   		int colorAmount = PuzzleMovement.levelColorCount;
   		
   		int[] colors = new int[] {1,2,3,4,5,6,7,8,9};
   		
   		int[] sideColors = new int[6];
   		
   		bool pushedRepeat = false;
   		
	   		for(int j = 0; j < 6; ++j){
	   			// Random.Range with int bounds excludes the maximum, so ids 1 to colorAmount can
	   			// be picked.
	   			int gemColor = colors[Random.Range(0,colorAmount)];
	   			
	   			// Once a repeat has been placed, any further duplicate is redrawn. So at most one
	   			// colour appears twice, for example 3, 5, 3, 1, 2, 4.
	   			if(!firstLevels || pushedRepeat){
	   				// sideColors starts as all zeros and colors contains no 0, so the unfilled slots
	   				// never match a pick.
	   				if(System.Array.IndexOf(sideColors, gemColor) > -1){
	   					// Stepping j back before continue makes the loop retry the same slot.
	   					j--;
	   					continue;
	   				}
	   			}
	   			
	   			if(System.Array.IndexOf(sideColors, gemColor) > -1){
	   				pushedRepeat = true;
	   			}
	   			
	   			sideColors[j] = gemColor;
   			}
   		
   		orientation = sideColors;
   	
   }
   
   public virtual void AssignColorsToSides (){
   		
   		// Faces map as orientation[0] to material 2, [1] to 0, [2] to 5, [3] to 1, [4] to 3 and
   		// [5] to 4. With assist on, each face also gets the pattern texture matching its colour.
   		// For example, id 3 uses CBATextures[2] and colorValues[2].
   		if(PlayerPrefs.GetInt("ColorBlindAssist") != 1){

   			gameObject.GetComponent<Renderer>().materials[2].color = colorValues[orientation[0]-1];
   			gameObject.GetComponent<Renderer>().materials[0].color = colorValues[orientation[1]-1];
   			gameObject.GetComponent<Renderer>().materials[5].color = colorValues[orientation[2]-1];
   			gameObject.GetComponent<Renderer>().materials[1].color = colorValues[orientation[3]-1];
   			gameObject.GetComponent<Renderer>().materials[3].color = colorValues[orientation[4]-1];
   			gameObject.GetComponent<Renderer>().materials[4].color = colorValues[orientation[5]-1];
	   	}
	   	else if(PlayerPrefs.GetInt("ColorBlindAssist") == 1){

   			gameObject.GetComponent<Renderer>().materials[2].mainTexture = CBATextures[orientation[0]-1];
   			gameObject.GetComponent<Renderer>().materials[2].color = colorValues[orientation[0]-1];

   			gameObject.GetComponent<Renderer>().materials[0].mainTexture = CBATextures[orientation[1]-1];
   			gameObject.GetComponent<Renderer>().materials[0].color = colorValues[orientation[1]-1];

   			gameObject.GetComponent<Renderer>().materials[5].mainTexture = CBATextures[orientation[2]-1];
   			gameObject.GetComponent<Renderer>().materials[5].color = colorValues[orientation[2]-1];

   			gameObject.GetComponent<Renderer>().materials[1].mainTexture = CBATextures[orientation[3]-1];
   			gameObject.GetComponent<Renderer>().materials[1].color = colorValues[orientation[3]-1];

   			gameObject.GetComponent<Renderer>().materials[3].mainTexture = CBATextures[orientation[4]-1];
   			gameObject.GetComponent<Renderer>().materials[3].color = colorValues[orientation[4]-1];

   			gameObject.GetComponent<Renderer>().materials[4].mainTexture = CBATextures[orientation[5]-1];
   			gameObject.GetComponent<Renderer>().materials[4].color = colorValues[orientation[5]-1];
	   	}

   }
   
   public virtual void AssignBlackToSides (){
   		// The chained assignment gives all six faces colorValues[8].
   		gameObject.GetComponent<Renderer>().materials[2].color = gameObject.GetComponent<Renderer>().materials[0].color = gameObject.GetComponent<Renderer>().materials[5].color = gameObject.GetComponent<Renderer>().materials[1].color = gameObject.GetComponent<Renderer>().materials[3].color = gameObject.GetComponent<Renderer>().materials[4].color = colorValues[8];
   }
   
   public virtual void CreateExplosion ( Vector3 objectPosition  ){
   		
   		// Explosions spawn only while the game is active.
   		if(PuzzleMovement.isGameActive == true){
	   		
	   		if(explosionParticle != null){
		   		GameObject newGamePieceExplosion = Instantiate(explosionParticle, objectPosition, transform.rotation);
		   		
		   		ExplodingCube.explosionColor = matchedcolor;
		   	}
		   	else{
		   		Debug.Log("Please assign a value to the Explosion Particle in the inspector.");
		   	}
   		}
   }
   
   public virtual void  ConvertPieceToBlocker ( int textureIndex  ){
   		
   		// A crack, texture index 2, is applied once. Later index-2 calls are ignored while
   		// blockerCrackedThisTurn stays true.
   		if(blockerCrackedThisTurn == true && textureIndex == 2){
   			return;
   		}
   		
   		if(textureIndex == 2){
   			
   			if(dustParticle != null){
	   			GameObject newDustParticle = Instantiate(dustParticle, gameObject.transform.position, transform.rotation);
	   		}
	   		else{
		   		Debug.Log("Please assign a value to the Dust Particle in the inspector.");
		   	}
   			
   			blockerCrackedThisTurn = true;
   		}
   		
   		
   		MeshRenderer renderThis = gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
   		
   		foreach(Material material in renderThis.materials){
   			material.mainTexture = blockerTextureList[textureIndex];
   			material.color = colorValues[9];
   		}

   		// Index 2 gives all faces -2, and index 0 gives all faces 0. Neither is a colour id in the
   		// 1 to 9 range.
   		orientation = new int[] {-textureIndex, -textureIndex, -textureIndex, -textureIndex, -textureIndex, -textureIndex};
   		
   }
}
