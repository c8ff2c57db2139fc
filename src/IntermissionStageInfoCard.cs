/*
 * Fills a week info card from LobbyManager.Instance.CurWeekInitData when Init is called. It sets
 * the stage number and title, a description split into a separate first character and two lines,
 * one weather icon per day slot, one label per main quest, a list of special events, and a moon
 * icon chosen from the stage number. The two fixed headings are set even when there is no week
 * data. Every other field keeps its previous contents in that case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class IntermissionStageInfoCard : MonoBehaviour
{
    [SerializeField] private UILabel _weekNum;
    [SerializeField] private UILabel _stageTitle;
    [SerializeField] private UILabel _stageDescription;
    [SerializeField] private UILabel _stageDescription_initial;
    [SerializeField] private UILabel _stageDescription_2lines;
    [SerializeField] private UISprite _lunarIcon;

    [SerializeField] UILabel _weekQuestTitle;
    [SerializeField] private UILabel[] _weekMainQuests;
    [SerializeField] private UITable _weekMainQuestsTable;

    [SerializeField] UILabel _weekSpecEventTitle;
    [SerializeField] UILabel _weekSpecEvents;

    [SerializeField] private UISprite[] _dayWeathers;

    public void Init()
    {
        // 숫자
        WeekInitData weekInitData = LobbyManager.Instance.CurWeekInitData;

        // 고정 글자
        _weekQuestTitle.text = Localization.Get("STRSYS_UI_WEEKCARD_QUEST");
        _weekSpecEventTitle.text = Localization.Get("STRSYS_UI_WEEKCARD_SPECEVENT");

        if(weekInitData != null)
        {
            _weekNum.text = weekInitData.stageNumber.ToString();
            _stageTitle.text = Localization.Get(weekInitData.strTitle);

            string tempDesc = Localization.Get(weekInitData.strDesc);
            // The first character goes to its own label, _stageDescription_initial, so both
            // branches below start reading the text at index 1.
            string initialKeepExceptionDesc = tempDesc.Substring(0, 1);

            StringBuilder sb1 = new StringBuilder();    // descript 1
            StringBuilder sb2 = new StringBuilder();    // descript 2

            // When the first character's code is above 0x2FFF and the language is not "한국어", the
            // text is cut by character count instead of by words. With 50 characters, sb1 gets
            // indexes 1 to 37 and sb2 gets indexes 38 to 49. With 20 characters, alignment drops
            // to 20 and sb2 stays empty.
            if (initialKeepExceptionDesc[0] > 0x2FFF && Localization.language != "한국어")
            {
                int alignment = 38;

                if (tempDesc.Length < alignment)
                {
                    alignment = tempDesc.Length;
                }

                sb1.Append(tempDesc.Substring(1, alignment - 1));

                if (alignment != tempDesc.Length)
                    sb2.Append(tempDesc.Substring(alignment, tempDesc.Length - alignment));
            }
            else
            {
                // A word joins the first line while the running total of earlier word lengths plus
                // the current word stays under the limit. Spaces are not counted and the first
                // word counts in full. With a limit of 60 and words of 30, 20 and 15 characters,
                // the third gives 50 + 15 = 65 and goes to sb2. Because the total only grows,
                // every later word follows it.
                string[] splitedDesc = tempDesc.Split(' ');

                int alignment = (Localization.language == "한국어" ? 37 : 60);
                int strLength = 0;

                for(int i = 0; i < splitedDesc.Length; i++)
                {
                    if(i == 0)
                    {
                        sb1.Append(splitedDesc[0].Substring(1, splitedDesc[0].Length - 1));
                    }
                    else if(strLength + splitedDesc[i].Length < alignment)
                    {
                        sb1.Append(" " + splitedDesc[i]);
                    }
                    else
                    {
                        sb2.Append(splitedDesc[i] + " ");
                    }

                    strLength += splitedDesc[i].Length;
                }
            }

            _stageDescription_initial.text = initialKeepExceptionDesc;
            // The first part of the description goes to the _2lines label and the remainder to
            // _stageDescription.
            _stageDescription_2lines.text = sb1.ToString();
            _stageDescription.text = sb2.ToString();

            // 셋팅될 날씨의 정보
            string[] str_weathers = weekInitData.weathersEachDay.Split(',');
            for (int i = 0; i < _dayWeathers.Length; i++)
            {
                // The "w_" prefix and "_lv1" suffix are stripped, so an entry "w_x_lv1" yields the
                // sprite "icon_weather_x". Only as many entries are read as there are day icons.
                str_weathers[i] = str_weathers[i].Replace("w_", "");
                str_weathers[i] = str_weathers[i].Replace("_lv1", "");

                _dayWeathers[i].spriteName = "icon_weather_" + str_weathers[i];
            }

            string[] goals = weekInitData.goals.Split(DIConstants.SeparatorChar);
            if (goals != null && goals.Length != 0)
            {
                for (int i = 0; i < _weekMainQuests.Length; i++)
                {
                    // Labels past the number of goals are hidden, so three goals with five labels
                    // show at most three.
                    if (goals.Length <= i)
                    {
                        _weekMainQuests[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        // A goal name with no quest entry leaves quest null, and its label is
                        // hidden.
                        QuestData quest = TableDataManager.Instance.FindQuestData(goals[i]);
                        _weekMainQuests[i].text = quest != null ? quest.L10N_Title : "";
                        _weekMainQuests[i].gameObject.SetActive(quest != null);
                    }
                }

                // Re-lays the table after the labels above were shown or hidden, so its layout
                // matches their current state.
                _weekMainQuestsTable.Reposition();
            }

            string tempText = "";
            if(weekInitData.useSpecEvent)
            {
                // Only entries flagged isSpecial are listed. A DIALOG entry adds its happening
                // title and a QUEST entry adds its quest title, each as a "- title" line. Other
                // event types and table lookups that return null add nothing.
                List<StageSpecEventData> specEventList = TableDataManager.Instance.FindStageSpecEventDatas(weekInitData.uName);
                for (int i = 0; i < specEventList.Count; i++)
                {
                    // 일반이 아닌 특수 이벤트만 출력
                    if (specEventList[i].isSpecial)
                    {
                        switch (specEventList[i].eventType)
                        {
                            case StageEventType.DIALOG:
                                {
                                    HappeningCaseData ncd = TableDataManager.Instance.FindHappeningCaseData(specEventList[i].ObjNamesForStageInfoCard);
                                    tempText += ncd != null ? "- " + ncd.L10N_Title + "\n" : "";
                                    break;
                                }
                            case StageEventType.QUEST:
                                {
                                    QuestData questData = TableDataManager.Instance.FindQuestData(specEventList[i].ObjNamesForStageInfoCard);
                                    tempText += questData != null ? "- " + questData.L10N_Title + "\n" : "";
                                    break;
                                }
                        }
                    }                    
                }
            }

            // When no line was collected, the common none string is shown instead of a blank
            // label.
            _weekSpecEvents.text = tempText == "" ? Localization.Get("STRSYS_UI_COMMON_NONE") : tempText;

            // 달별 아이콘 출력
            string[] moonImages = new string[4] { "half_left", "newmoon", "half_right", "fullmoon" };

            // The shift pair clears the two low bits, so the subtraction leaves stageNumber modulo
            // 4 for non-negative values. Stage 6 gives 6 - 4 = 2, which is "half_right", and stage
            // 8 gives 0, which is "half_left".
            _lunarIcon.spriteName = "icon_lunar_" + moonImages[weekInitData.stageNumber - (weekInitData.stageNumber >> 2 << 2)];
        }
    }
}
