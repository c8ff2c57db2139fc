using UnityEngine;
using System.Diagnostics;
using System.Reflection;
using Debug = UnityEngine.Debug;

public class DialogueTester : MonoBehaviour
{
    // 여기서 다이얼로그 문자열만 바꾸면 테스트 가능
    public string dialogueName = "diag1";

    // 하단의 UI 요소들
    public UIButton buttonObj;
    public UILabel buttonLabel;
    public UILabel nameLabel;

    private bool isPlaying = false;

    private void Start()
    {
        TableDataManager.Instance.LoadTableDatas(); // 다이얼로그 등 테이블 정보를 불러옵니다.
        DialoguePortraitPopup.Instance.Init();
    }

    public void ButtonInteract()
    {
        // 전에 진행중이던 것이 없으면, 테스트 다이얼로그 재생
        if (!isPlaying)
        {
            // The private callback is looked up by name, so renaming FinishDialogue makes this
            // null.
            System.Reflection.MethodInfo method = this.GetType().GetMethod("FinishDialogue", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

            DialoguePortraitPopup.Instance.Begin(dialogueName, method, this);
            isPlaying = true;

            // 유니티 상에서만 확인
            buttonLabel.text = "대화 중지";

        }
        else
        {
            // Stopping early ends the popup without its callback and resets the button directly.
            DialoguePortraitPopup.Instance.EndDialogue(null);
            FinishDialogue();
        }
    }

    private void FinishDialogue()
    {
        isPlaying = false;

        // 유니티 상에서만 확인
        buttonLabel.text = "대화 시작";
    }

    public void UpdateLabel()
    {
        dialogueName = nameLabel.text;
    }
}
