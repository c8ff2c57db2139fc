/*
 * Shows one inn board tile on the stage as a balloon holding a row of character thumbnails.
 * SetBoardTile spawns the tile prefab from Resources and keeps the build ID. ShowAsRoomTile or
 * InitAsFacilTile then looks the tile up by that ID, initialises it and sets the capacity that
 * lays out the row, so one of them must run before any visitor is added. Each add fills the next
 * free thumbnail slot, using the count of _refCharacters as the slot index. Hide empties every
 * slot and the list again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Feedbacks;

public class UIBoardTileOnStage : MonoBehaviour
{
	/// <summary>
	/// Filled strictly in order, so the tile can show at most as many visitors as this array has
	/// elements.
	/// </summary>
	[SerializeField]
	private UICharThumbForBoardTile[] _charThumbs;
	[SerializeField]
	MMFeedbacks _feedbackInteraction;
	[SerializeField]
	private UISprite _imgBalloonFrame;
	[SerializeField]
	private UISprite _imgBalloonShadow;

	private UIBoardTileGroup _boardTile;
	private string _refBuildID;
	/// <summary>
	/// Set by ShowAsRoomTile or InitAsFacilTile and used only to centre the thumbnail row.
	/// </summary>
	private int _maxCapacity;

	public void SetBoardTile(string tileBuildID, string tilePrefabName)
	{
		LoadBoardTile(tileBuildID, tilePrefabName);
	}

	private void LoadBoardTile(string tileBuildID, string tilePrefabName)
	{
		// If the prefab is missing, the method logs and returns before _boardTile and _refBuildID
		// are assigned, so both keep their earlier values.
		var fileData = Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName);
		if (fileData == null)
		{
			Debug.Log($"'{tilePrefabName}' doesn't exist.");
			return;
		}

		var prefabObj = Instantiate(fileData, Vector3.zero, Quaternion.identity) as GameObject;
		prefabObj.transform.SetParent(this.transform);
		prefabObj.transform.localScale = Vector3.one * 0.9f;   // default size of board tile is small than stageRoomInfo.
		// The local scale and position are set after parenting, so they are measured against this
		// object.
		prefabObj.transform.localPosition = Vector3.zero;
		
		_boardTile = prefabObj.GetComponent<UIBoardTileGroup>();

		_refBuildID = tileBuildID;
		
		// This must run after _boardTile is assigned, because it reads the tile image size from
		// BaseTile.
		ReflectBalloonSize();
	}

	public void ShowAsRoomTile(bool isEnterInn)
	{
		this.gameObject.SetActive(true);
		var tile = InnTileManager.Instance.FindRoomTileAtStage(_refBuildID);
		if (tile != null)
		{
			_boardTile.Init(tile, false);
		}
		_maxCapacity = tile.Capacity;
		// Visitors already checked in are placed straight into their slots, with no drop
		// animation.
		if (isEnterInn)
		{
			foreach (var visitor in tile.Visitors)
			{
				InitVisitorAlreadyCheckedIn(visitor);
			}
		}

		// Room tiles always get the 180 degree X flip on the balloon.
		RotateBalloonByCampType(tile.BelongingCamp, true);
	}

	public void AddVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
	{
		// The current count is this visitor's slot, so the first visitor takes slot 0. The count
		// must stay below _charThumbs.Length.
		var targetThumb = _charThumbs[_refCharacters.Count];
		targetThumb.SetCharacterThumbnail(character);
		targetThumb.gameObject.SetActive(true);
		// The thumbnail starts at the world position of the stage room info panel and is then
		// moved 80 units down in local space before it tweens to its slot.
		targetThumb.transform.position = StageView.Instance.StageRoomInfo.transform.position;
		targetThumb.transform.localPosition += new Vector3(0, -80, 0);

		if (roomInfo.isFavorite)		{
			targetThumb.PlayFavoriteEffect();
		}

		if (roomInfo.isOccurHpn)
		{
			targetThumb.SetHpnIcon();
		}

		// Next(-5, 5) returns a tilt from -5 to 4 degrees.
		targetThumb.transform.localRotation = Quaternion.Euler(0, 0, new System.Random().Next(-5, 5));
		// The count is read before the Add at the end, so the tween targets this visitor's own
		// slot. The tile info refreshes only after the 0.3 s move lands.
		TweenPosition.Begin(targetThumb.gameObject, 0.3f, CalculateCharThumbPosition(_refCharacters.Count))
		.SetOnFinished(delegate
		{
			targetThumb.PlayDownEffect();
			_feedbackInteraction.gameObject.SetActive(true);
			_boardTile.UpdateTileInfo();
		});

		var tweenScale = targetThumb.GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}

		// The coroutine delays the drop sound by 0.1 s, while the tween runs on its own timer.
		StartCoroutine(PlayDropSound(0.1f));

		// The Add must come last, because every step above uses the count as this visitor's index.
		_refCharacters.Add(character);
	}

	/// <summary>
	/// Puts the thumbnail straight into its slot with the staying effect, with no tween and no
	/// sound.
	/// </summary>
	public void AddStayingVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
	{
		var targetThumb = _charThumbs[_refCharacters.Count];
		targetThumb.SetCharacterThumbnail(character);
		targetThumb.gameObject.SetActive(true);
		targetThumb.transform.localPosition = CalculateCharThumbPosition(_refCharacters.Count);
		targetThumb.transform.localRotation = Quaternion.Euler(0, 0, new System.Random().Next(-5, 5));
		if (roomInfo.isFavorite)
		{
			targetThumb.PlayFavoriteEffect();
		}

		if (roomInfo.isOccurHpn)
		{
			targetThumb.SetHpnIcon();
		}

		targetThumb.PlayStayingEffect();

		_refCharacters.Add(character);
	}

	IEnumerator PlayDropSound(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		SoundManager.Instance.PlaySoundByName("sfx_tile_drop");
	}

	public void InitAsFacilTile()
	{
		// Works like ShowAsRoomTile but restores no visitors, and facility tiles keep the
		// balloon's X rotation at 0.
		var tile = InnTileManager.Instance.FindFacilTileAtStage(_refBuildID);
		if (tile != null)
		{
			_boardTile.Init(tile, false);
		}
		_maxCapacity = tile.Capacity;

		RotateBalloonByCampType(tile.BelongingCamp, false);
	}

	public void AddVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo)
	{
		var targetThumb = _charThumbs[_refCharacters.Count];
		targetThumb.SetCharacterThumbnail(character);
		targetThumb.gameObject.SetActive(true);
		if (facilInfo.isFavorite)
		{
			targetThumb.PlayFavoriteEffect();
		}

		if (facilInfo.isOccurHpn)
		{
			targetThumb.SetHpnIcon();
		}

		targetThumb.transform.localRotation = Quaternion.Euler(0, 0, new System.Random().Next(-5, 5));
		// The thumbnail starts 40 units above its slot and drops over 0.2 s. Each position call
		// draws new jitter, so the start and end offsets differ slightly.
		targetThumb.transform.localPosition = CalculateCharThumbPosition(_refCharacters.Count) + new Vector3(0, 40, 0);
		TweenPosition.Begin(targetThumb.gameObject, 0.2f, CalculateCharThumbPosition(_refCharacters.Count))
		.SetOnFinished(delegate
		{
			targetThumb.PlayDownEffect();
			_feedbackInteraction.gameObject.SetActive(true);
			// On landing, the tile's own sound plays, on top of the drop sound that plays at once
			// when the add begins.
			SoundManager.Instance.PlaySoundByName(_boardTile.SfxNameOnTile);
		});

		var tweenScale = targetThumb.GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
		}

		// PLAY SFX
		SoundManager.Instance.PlaySoundByName("sfx_tile_drop");

		_refCharacters.Add(character);
	}

    public void Hide()
    {
        // Clearing the list here makes the next visitor added go back to slot 0.
        this.gameObject.SetActive(false);
        ClearCharList();
    }

	private void ReflectBalloonSize()
	{
		// The frame is the image size plus 16 and the shadow matches the image exactly. For
		// example, a 200x120 image gives a 216x136 frame.
		var balloonFramePadding = 16;
		var imageSize = _boardTile.BaseTile.GetTileImageSize();
		_imgBalloonFrame.width = (int)imageSize.x + balloonFramePadding;
		_imgBalloonFrame.height = (int)imageSize.y + balloonFramePadding;
		_imgBalloonShadow.width = (int)imageSize.x;
		_imgBalloonShadow.height = (int)imageSize.y;
	}

	private void RotateBalloonByCampType(CampType campType, bool isRoom)
	{
		// SEASIDE keeps Y at 0 and every other camp flips it by 180. Rooms also flip X, which
		// gives four possible orientations.
		_imgBalloonFrame.transform.localRotation = Quaternion.Euler(isRoom ? 180 : 0, campType == CampType.SEASIDE ? 0 : 180, 0);
	}

	private void InitVisitorAlreadyCheckedIn(CharacterInStage character)
	{
		var targetThumb = _charThumbs[_refCharacters.Count];
		targetThumb.SetCharacterThumbnail(character);
		targetThumb.gameObject.SetActive(true);
		targetThumb.transform.localPosition = CalculateCharThumbPosition(_refCharacters.Count);

		_refCharacters.Add(character);
	}

	private Vector3 CalculateCharThumbPosition(int nIndex)
	{
		// Centres the row on x = 0. With capacity 3, slots 0, 1 and 2 map to -1, 0 and 1, which
		// gives x of -100, 0 and 100 plus jitter of -5 to 4. The y value is jittered by -20 to 19.
		var convertedIndex = nIndex - (_maxCapacity - 1) * 0.5f;
		var offsetX = 100; 
		// offset 효과를 위해 new System.Random 으로 처리
		System.Random random = new System.Random();
		return new Vector3(convertedIndex * offsetX + random.Next(-5, 5), random.Next(-20, 20), 0);
	}

	private void ClearCharList()
	{
		_refCharacters.Clear();
		// Every slot is emptied and hidden, whether or not it was in use.
		for (int i = 0; i < _charThumbs.Length; ++i)
		{
			_charThumbs[i].SetEmpty();
            _charThumbs[i].gameObject.SetActive(false);
        }
    }

	public float GetTileWidth()
	{
		// The image width is multiplied by this object's own local scale.
		return _boardTile.BaseTile.GetTileImageSize().x * this.gameObject.transform.localScale.x;
	}

	public float GetTileHeight()
	{
		return _boardTile.BaseTile.GetTileImageSize().y * this.gameObject.transform.localScale.y;
	}

	private List<CharacterInStage> _refCharacters = new List<CharacterInStage>();
}
