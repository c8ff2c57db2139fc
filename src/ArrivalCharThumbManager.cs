/*
 * Spawns, tracks and removes the UI thumbnails shown for characters arriving on stage, placing
 * them under the field layer. Thumbs created here are recorded in one list, which lookup, focusing
 * and removal all work from.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrivalCharThumbManager : MonoBehaviour {
    static ArrivalCharThumbManager _instance;
    public static ArrivalCharThumbManager Instance {
        get {
            // Looks the instance up in the scene only while the cached one is null, so if none
            // exists every access searches again and returns null.
            if (_instance == null) {
                _instance = FindObjectOfType<ArrivalCharThumbManager>();
            }
            return _instance;
        }
    }
    List<ArrivalCharacterThumb> _charThumbs = new List<ArrivalCharacterThumb>();

    public ArrivalCharacterThumb CreateArrivalCharThumb(CharacterInStage character, Vector3 position) {
        ArrivalCharacterThumb charThumb = CreateThumb();
        charThumb.SetCharacter(character, position);
        _charThumbs.Add(charThumb);
        return charThumb;
    }

    public void RemoveThumb(ArrivalCharacterThumb thumb) {
        thumb.gameObject.SetActive(false);
        _charThumbs.Remove(thumb);
        UILoader.Despawn(thumb.transform);
    }

    ArrivalCharacterThumb CreateThumb() {
        GameObject thumb = UILoader.SpawnByPath("Prefabs/UI/Common/UICharacterThumbForArrival").gameObject;
        thumb.transform.SetParent(FieldLayer.Instance.transform);
        thumb.transform.localScale = Vector3.one;
        thumb.SetActive(false);
        // Deactivating and reactivating makes a spawned object run its enable handlers again even
        // if it arrived already active.
        thumb.SetActive(true); //textanimator
        ArrivalCharacterThumb charThumb = thumb.GetComponent<ArrivalCharacterThumb>();
        if (charThumb == null) {
            charThumb = thumb.AddComponent<ArrivalCharacterThumb>();
        }
        return charThumb;
    }

    public void RemoveAllThumbs() {
        // Walks backward because RemoveThumb deletes from this same list; a forward loop would
        // skip the entry after each removal.
        for (int i = _charThumbs.Count - 1; i >= 0; i--) {
            RemoveThumb(_charThumbs[i]);

        }
    }

    public ArrivalCharacterThumb Find(CharacterInStage target) {
        foreach (var move in _charThumbs) {
            // Returns the first thumb whose target matches, or null when none does.
            if (move.Target == target) {
                return move;
            }
        }
        return null;
    }

    public void SetThumbFocused(CharacterInStage target, bool isFocus) {
        var charThumb = Find(target);
        if (charThumb == null) {
            return;
        }
        // Focus passes 0.6 then 0.8 and unfocus the reverse; a target without a thumb is ignored.
        if (isFocus) {
            charThumb.ThumbTweenScale(0.6f, 0.8f);
        } else {
            charThumb.ThumbTweenScale(0.8f, 0.6f);
        }
    }
}
