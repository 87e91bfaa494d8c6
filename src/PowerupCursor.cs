/*
 * Mouse cursor for the three board powerups. Once GAME_START is received and input is allowed,
 * LateUpdate follows the mouse and HighlightTile marks the tile under it. A left click applies the
 * active powerup to the hovered tile and sends POWERUP_USED. A click or right click then resets
 * the cursor to T_NONE, which hides its sprite and stops highlighting. SetCursorType picks both
 * the powerup and mVersion: version 1 pops only the hovered tile, any other version also pops its
 * four neighbours, and version 2 also highlights the matching neighbours.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PowerupCursor : MonoBehaviour
{
	public enum TYPE{
		T_NONE,
		T_WEB,
		T_ROCK,
		T_SINGLE
	}

	public Transform mRoot;
	public Sprite mPowerupWebSprite;
	public Sprite mPowerupRockSprite;
	public Sprite mPowerupSingleSprite;
	public PlayerStat mPlayerStat;
	SpriteRenderer mSpriteRenderer;
	Vector3 mLocalPos = new Vector3();
	TYPE mCursorType;
	Tile mHoverTile;
	Sprite mHoverSprite;
	public int mVersion = 0;
	/// <summary>
	/// Stays false until OnGameStarted, so the cursor does nothing before the game starts.
	/// </summary>
	bool mIsRunning;

	void Awake(){
		mSpriteRenderer = GetComponent<SpriteRenderer>();
		mIsRunning = false;

		// Paired with RemoveListener in OnDestroy, which uses the same arguments.
		com.ootii.Messages.MessageDispatcher.AddListener("GAME_START", OnGameStarted, true);
	}

	void OnDestroy(){
		com.ootii.Messages.MessageDispatcher.RemoveListener("GAME_START", OnGameStarted, true);
	}

	void OnGameStarted(com.ootii.Messages.IMessage msg){
		mIsRunning = true;
	}

	/// <summary>
	/// The order matters: clicks are handled before the position update and highlight, so a used
	/// cursor is reset to T_NONE before it could highlight again.
	/// </summary>
	void LateUpdate () {
		if(mIsRunning == false)
			return;

		if(Globals.AllowInput == false)
			return;
		
		if(Input.GetMouseButton(0)){
			if(mHoverTile != null){
				//RED POWERUP
				if(mVersion == 1){
					// An invalid hovered tile is stored too, so a click on it uses nothing but
					// still resets the cursor below.
					if(ValidateTile(mHoverTile)){
						BlipManager.Instance.SpawnBlip(mHoverTile.transform.position, 10);
						mPlayerStat.IncScore(15);
						mHoverTile.Pop(false, true);
						// Sent before SetCursorType resets the type, so the message carries the
						// powerup that was used.
						com.ootii.Messages.MessageDispatcher.SendMessageData("POWERUP_USED", mCursorType, 0);
					}
				}
				//ORANGE POWERUP
				else{
					// Any version other than 1 takes this branch: the hovered tile and each
					// existing neighbour are popped, but only the centre adds 15 to the score.
					if(ValidateTile(mHoverTile)){
						//hit center tile
						BlipManager.Instance.SpawnBlip(mHoverTile.transform.position, 10);
						mPlayerStat.IncScore(15);
						mHoverTile.Pop(false, false);
						
						//up
						Tile t = TileManager.Instance.GetNeighborUp(mHoverTile);
						if(t != null){
							BlipManager.Instance.SpawnBlip(t.transform.position, 10);
							t.Pop(false, false);
						}
						
						//down
						t = TileManager.Instance.GetNeighborDn(mHoverTile);
						if(t != null){
							BlipManager.Instance.SpawnBlip(t.transform.position, 10);
							t.Pop(false, false);
						}
						
						//right
						t = TileManager.Instance.GetNeighborRt(mHoverTile);
						if(t != null){
							BlipManager.Instance.SpawnBlip(t.transform.position, 10);
							t.Pop(false, false);
						}
						
						//left
						t = TileManager.Instance.GetNeighborLt(mHoverTile);
						if(t != null){
							BlipManager.Instance.SpawnBlip(t.transform.position, 10);
							t.Pop(false, false);
						}
						com.ootii.Messages.MessageDispatcher.SendMessageData("POWERUP_USED", mCursorType, 0);
					}
				}
				mHoverTile = null;
				TileManager.Instance.ClearBonusHover();
			}

			// Runs on any left click, even off the board, so a click always consumes the cursor
			// mode.
			SetCursorType(TYPE.T_NONE, 0);
		}

		//CLEAR POWERUP HOVER
		if(Input.GetMouseButton(1)){
			mHoverTile = null;
			TileManager.Instance.ClearBonusHover();
			SetCursorType(TYPE.T_NONE, 0);
		}

		transform.position = Globals.mousePosition;

		//CAN'T SELECT DURING NO POWERUP
		if(mCursorType == TYPE.T_NONE)
			return;


		HighlightTile();
	}

	public void Clear(){
		mHoverTile = null;
		TileManager.Instance.ClearBonusHover();
		SetCursorType(TYPE.T_NONE, 0);
	}

	bool ValidateTile(Tile t){
		switch(mCursorType){
		case TYPE.T_ROCK:
			if(t.CanBeMatched() == false)
				return true;
			break;
		case TYPE.T_WEB:
			if(t.MySymbol != null && t.MySymbol.IsWeb())
				return true;
			break;
		case TYPE.T_SINGLE:
			if(t.CanBeMatched() && t.MySymbol != null && (t.MySymbol.IsWeb()==false)){
				return true;
			}
			break;		
		}

		return false;
	}

	void HighlightTile(){
		mLocalPos = transform.position - mRoot.position;

		mLocalPos.y += 33.0f;

		// The offset puts the point into board space, and the y shift moves the probe 33 units
		// above the mouse position.
		Tile t = TileManager.Instance.FindTileByPos(mLocalPos);

		if(t != null){
			//if its the same tile, just ignore
			if(mHoverTile == t)
				return;

			//clear the lighting before doing anything
			//if it was a valid tile
			if(mHoverTile != null)
				TileManager.Instance.ClearBonusHover();

			// The tile is stored whether or not it is valid; only valid tiles get the positive
			// highlight and neighbour hints.
			if(ValidateTile(t))
			{
				mHoverTile = t;
				mHoverTile.SetBonusHover(true);
				ShowBonusHover();
			}
			else
			{
				mHoverTile = t;
				mHoverTile.SetBonusHover(false);
			}
		}
		//must be outside of the board, leave
		else
		{
			if(mHoverTile != null){
				mHoverTile = null;
				TileManager.Instance.ClearBonusHover();
			}
		}
	}

	void ShowBonusHover(){
		// Neighbour hints are shown only for version 2, the only version whose neighbour tiles are
		// checked before highlighting.
		if(mVersion != 2)
			return;

		switch(mCursorType){
		case TYPE.T_ROCK:
			ShowBonusHoverRock(TileManager.Instance.GetNeighborUp(mHoverTile));
			ShowBonusHoverRock(TileManager.Instance.GetNeighborDn(mHoverTile));
			ShowBonusHoverRock(TileManager.Instance.GetNeighborRt(mHoverTile));
			ShowBonusHoverRock(TileManager.Instance.GetNeighborLt(mHoverTile));
			break;
		case TYPE.T_WEB:
			ShowBonusHoverWeb(TileManager.Instance.GetNeighborUp(mHoverTile));
			ShowBonusHoverWeb(TileManager.Instance.GetNeighborDn(mHoverTile));
			ShowBonusHoverWeb(TileManager.Instance.GetNeighborRt(mHoverTile));
			ShowBonusHoverWeb(TileManager.Instance.GetNeighborLt(mHoverTile));
			break;
		case TYPE.T_SINGLE:
			ShowBonusHoverSingle(TileManager.Instance.GetNeighborUp(mHoverTile));
			ShowBonusHoverSingle(TileManager.Instance.GetNeighborDn(mHoverTile));
			ShowBonusHoverSingle(TileManager.Instance.GetNeighborRt(mHoverTile));
			ShowBonusHoverSingle(TileManager.Instance.GetNeighborLt(mHoverTile));
			break;
		}
	}

	/// <summary>
	/// Each helper marks a neighbour with the same rule ValidateTile applies to the centre tile for
	/// that powerup, and skips null neighbours.
	/// </summary>
	void ShowBonusHoverRock(Tile t){
		if(t == null)
			return;
		
		if(t.CanBeMatched() == false)
			t.SetBonusHover(true);
	}

	void ShowBonusHoverWeb(Tile t){
		if(t == null)
			return;
		
		if(t.MySymbol != null && t.MySymbol.IsWeb())
			t.SetBonusHover(true);
	}

	void ShowBonusHoverSingle(Tile t){
		if(t == null)
			return;
		
		if(t.CanBeMatched() && t.MySymbol != null && (t.MySymbol.IsWeb()==false))
		   t.SetBonusHover(true);
	}

	void ChangeSprite(Sprite s){
		mSpriteRenderer.sprite = s;
	}

	/// <summary>
	/// T_NONE clears the sprite, so the cursor has no image while no powerup is active.
	/// </summary>
	public void SetCursorType(TYPE t, int version){
		mCursorType = t;
		mVersion = version;

		switch(mCursorType){
		case TYPE.T_NONE:
			ChangeSprite(null);
			break;
		case TYPE.T_ROCK:
			ChangeSprite(mPowerupRockSprite);
			break;
		case TYPE.T_WEB:
			ChangeSprite(mPowerupWebSprite);
			break;
		case TYPE.T_SINGLE:
			ChangeSprite(mPowerupSingleSprite);
			break;
		}
	}
}
