/*
 * Displays one tutorial page inside a dialogue. SetTutorial writes the title and rich-text
 * description, hides every media object, then starts the loader for the page type: 0 for a sprite,
 * 1 for a Spine animation, 2 for a video. Each loader hides the arrow button and raises the
 * loading flag. After a fixed wait (0.1 s for Spine, 0.4 s for sprite and video) it shows the
 * button again and clears the flag. While the flag is set, ClickLeft and ClickRight ignore input;
 * otherwise both hand control to the dialogue popup's Interact.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using Spine.Unity;
using MoreMountains.Feedbacks;
using UnityEngine.UI;


public class DialogueTutorialPanel : MonoBehaviour
{
	[SerializeField] UILabel _labelTitle;
	[SerializeField] TextMeshProUGUI _labelDesc;
	[SerializeField] SkeletonAnimation _tutorialAnimation;
	[SerializeField] UI2DSprite _tutorialSprite;
	[SerializeField] TweenAlpha _loadingImageTween;
	[SerializeField] RawImage MovieScreen;
	[SerializeField] VideoPlayer _videoPlayer;

	[SerializeField] UIButton _btnArrow;

	[SerializeField] MMFeedbacks _refreshFeedback;
	[SerializeField] MMFeedbacks _closeFeedback;

	System.Action _callbackClose;

	#region Tutorial

	string _prevSpineFilename;

	bool _isLoading = false;
	public bool IsLoading => _isLoading;

	bool _isOnRulebook;

	public void SetTutorial(int tutoType, string fileName, string animName, string titleText, string descText, bool isRulebook = false)
	{
		_labelTitle.text = titleText;
		_labelDesc.text = UITextReplacer.ReplaceToRichText(descText, true);

		_tutorialAnimation.gameObject.SetActive(false);
		_tutorialSprite.gameObject.SetActive(false);
		_videoPlayer.gameObject.SetActive(false);
		_loadingImageTween.gameObject.SetActive(false);

		// Any other type value starts no loader, so the loading flag, the button and the hidden
		// media stay as they are.
		switch (tutoType)
		{
			case 0:
				StartCoroutine(SetTutorialSprite(animName));
				break;
			case 1:
				StartCoroutine(SetSpineData(fileName, animName));
				break;
			case 2:
				SetVideoData(animName);
				break;
		}

		// The rulebook flag is stored after the loaders have started. The sprite and Spine loaders
		// read it only after their wait, so the button they restore follows this call's value.
		if (isRulebook == false)
		{
			_refreshFeedback?.PlayFeedbacks();
		}

		_isOnRulebook = isRulebook;
	}

	IEnumerator SetSpineData(string fileName, string animName)
	{
		SetButtons(false);
		_isLoading = true;

		// The skeleton asset is reloaded only when the file name differs from the last one loaded.
		// Further pages from the same file just switch the animation.
		if (_prevSpineFilename != fileName)
		{
			var asset = SpineLoader.LoadSkeletonDataAssetByName(fileName);
			_tutorialAnimation.skeletonDataAsset = asset;
			_prevSpineFilename = fileName;
		}

		_tutorialAnimation.gameObject.SetActive(true);
		SetTutorialAnim(animName);

		yield return new WaitForSeconds(0.1f);

		SetButtons(true);
		_isLoading = false;
	}

	void SetTutorialAnim(string animName)
	{
		_tutorialAnimation.AnimationName = animName;
		_tutorialAnimation.Initialize(true, false);

		// To solve a problem that the first frame renders head the even though animation is hip.
		_tutorialAnimation.Update(0f);
	}

	void SetVideoData(string fileName)
	{
		SetButtons(false);
		_isLoading = true;

		_loadingImageTween.gameObject.SetActive(true);
		_loadingImageTween.ResetToBeginning();

		VideoClip clip;
		string path = "Video/webm/" + fileName;

		clip = Resources.Load<VideoClip>(path);
		// A missing clip restores the button and the flag at once. No video object is activated,
		// and the loading image stays shown.
		if (clip == null)
		{
			Debug.LogError("[MovieSceneDirector::Awake]not found movie - " + path);
			SetButtons(true);
			_isLoading = false;
		}
		else
		{
			StartCoroutine(ReadyToPlay(clip));
		}
	}

	IEnumerator ReadyToPlay(VideoClip clip)
	{
		_videoPlayer.gameObject.SetActive(true);

		_videoPlayer.clip = clip;
		// OnVideoPrepare unsubscribes itself, so each Prepare call plays the clip once.
		_videoPlayer.prepareCompleted += OnVideoPrepare;
		_videoPlayer.Prepare();

		// This wait does not depend on preparation, so input can resume before the video actually
		// starts.
		yield return new WaitForSeconds(0.4f);

		SetButtons(true);
		_isLoading = false;
	}

	void OnVideoPrepare(VideoPlayer vp)
	{
		_loadingImageTween.PlayForward();
		_videoPlayer.Play();
		_videoPlayer.prepareCompleted -= OnVideoPrepare;
	}

	#endregion

	#region TutorialSprite

	IEnumerator SetTutorialSprite(string spriteName)
	{
		SetButtons(false);
		_isLoading = true;


		Sprite spr = Resources.Load<Sprite>("Images/TutorialImages/" + spriteName); // Asset used at runtime must be in Resources folders
		if (spr == null)
		{
			// Error Image.
			Debug.Log(spriteName + " doesn't exist.");
			_tutorialSprite.gameObject.SetActive(false);
			yield return null;
		}

		_loadingImageTween.gameObject.SetActive(true);
		_loadingImageTween.ResetToBeginning();
		_loadingImageTween.PlayForward();

		_tutorialSprite.sprite2D = spr;
		_tutorialSprite.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);		// 페이드 인을 위한 대기 시간

		SetButtons(true);
		_isLoading = false;
	}
	#endregion

	/// <summary>
	/// Hiding always applies, but showing is skipped in rulebook mode, so the arrow stays hidden
	/// there.
	/// </summary>
	void SetButtons(bool isActive)
	{
		if (isActive)
		{
			if (_isOnRulebook == false)
			{
				_btnArrow.gameObject.SetActive(true);
			}
		}
		else
		{
			_btnArrow.gameObject.SetActive(false);
		}
	}

	int curIndex = -1;
	public void ClickLeft()
	{
		if (_isLoading)
		{
			return;
		}

		var nodeData = DialogueManager.nodeData;
		if (DialogueManager.isActive)
		{
			// The comment index is moved back by two before Interact, whose Next moves it forward by
			// one, so that the interaction lands on the previous comment.
			nodeData.commentIndex = nodeData.commentIndex - 2;
		}

		DialoguePortraitPopup.Instance.Interact();
	}

	/// <summary>
	/// Advances to the next dialogue step without adjusting the comment index.
	/// </summary>
	public void ClickRight()
	{
		if (_isLoading)
		{
			return;
		}

		DialoguePortraitPopup.Instance.Interact();
	}
}
