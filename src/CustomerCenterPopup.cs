/*
 * Runs the customer-support form. SettingPopup resets the title, body and type picker and fills in
 * the player name and connected server. Update hides each error marker as soon as its field has
 * content. ClickSendBtn checks all three fields, then starts BoardMgr's board-insert coroutine
 * with the trimmed text, the chosen type index and a device report from GetSystemInfo.
 * insertBoardOPRDelegate handles the result by showing a notice and returning to the option popup.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class CustomerCenterPopup : UIPopup
{
    public InputField   inputTitle;
    public InputField   inputBody;
    public Text         lordIdText;
    public Text         serverTesxt;

    public GameObject typePlac;
    public GameObject typeSelect;
    public Text typeText;

    public GameObject titleError;
    public GameObject bodyError;
    public GameObject typeError;

    /// <summary>
    /// Stays -1 until a type cell is clicked; SettingPopup puts it back to -1 each time the form is
    /// set up.
    /// </summary>
    private int typeIdx = -1;


    // Update is called once per frame
    void Update () {
		// Polled every frame, so a marker raised by ClickSendBtn disappears once the player types
		// into that field or picks a type.
		if(titleError.activeSelf && inputTitle.text != string.Empty)
        {
            titleError.SetActive(false);
        }
        if(bodyError.activeSelf && inputBody.text != string.Empty)
        {
            bodyError.SetActive(false);
        }
        if(typeError.activeSelf && typeText.text != string.Empty)
        {
            typeError.SetActive(false);
        }
    }

    public void SettingPopup()
    {
        typeIdx = -1;

        titleError.SetActive(false);
        bodyError.SetActive(false);
        typeError.SetActive(false);

        ClearType();
        ClearText();

        lordIdText.text = EpicTales.s_Instance.m_playerName;
        // The server label is written only when the root singleton exists; otherwise it keeps
        // whatever text it had.
        if(RootSingleTone.s_Instance != null)
        {
            serverTesxt.text = RootSingleTone.s_Instance.m_NowConnectServer.ServerName;
        }
    }

    private void ClearType()
    {
        typePlac.SetActive(true);
        typeText.text = string.Empty;
        typeSelect.SetActive(false);
    }

    private void ClearText()
    {
        inputTitle.text = inputBody.text = string.Empty;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.CustomerCenterPopup);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.OptionPopup);

        UIManager.s_Instance.m_OptionPopup.SettingPopup();
    }

    public void ClickTypeSelectBtn()
    {
        typeSelect.SetActive( typeSelect.activeSelf ? false : true);
    }

    public void ClickTypeCellBtn(int btnNum)
    {
        typePlac.SetActive(false);
        // btnNum serves as the translation id for the label and, offset by 4155, as the type index
        // sent to the server: a cell passing 4157 shows string 4157 and sets typeIdx to 2.
        typeText.text = Translation.GetStr(btnNum);

        typeSelect.SetActive(false);
        typeIdx = btnNum - 4155;
    }

    public void ClickSendBtn()
    {
        bool bValue = false;
        // All three checks run before the early return, so every empty field shows its marker at
        // once rather than one per click.
        if (inputTitle.text == string.Empty)
        {
            titleError.SetActive(true);
            bValue = true;
        }
        if(inputBody.text == string.Empty)
        {
            bodyError.SetActive(true);
            bValue = true;
        }
        if (typeText.text == string.Empty)
        {
            typeError.SetActive(true);

            bValue = true;
        }
        if (bValue)
            return;

        // With no connection the click does nothing and no marker is shown. insertBoardOPRDelegate
        // is passed as the callback for the board result.
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(BoardMgr.s_Instance.insertBoardCenterOPR(RootSingleTone.BoardURL, typeIdx, EpicTales.s_Instance.m_Id, EpicTales.s_Instance.m_playerName, inputTitle.text.Trim(), inputBody.text.Trim(), GetSystemInfo(), insertBoardOPRDelegate));
        }
    }

    public string GetSystemInfo()
    {
        // Builds one "label : value" line per property. AppendLine comes before every entry but
        // the first, so the text ends with the market type and has no trailing newline.
        StringBuilder systemInfo = new StringBuilder();
        systemInfo.Append("Operating System : " + SystemInfo.operatingSystem);
        systemInfo.AppendLine();
        systemInfo.Append("Device Name : " + SystemInfo.deviceName);
        systemInfo.AppendLine();
        systemInfo.Append("Device Type : " + SystemInfo.deviceType);
        systemInfo.AppendLine();
        systemInfo.Append("Device Model : " + SystemInfo.deviceModel);
        systemInfo.AppendLine();
        systemInfo.Append("CPU Type : " + SystemInfo.processorType);
        systemInfo.AppendLine();
        systemInfo.Append("CPU Count : " + SystemInfo.processorCount);
        systemInfo.AppendLine();
        // systemMemorySize is in megabytes. Casting to long before multiplying keeps the byte
        // count from overflowing int, since 8192 MB is 2^33 bytes. That value takes the GB branch
        // of GetBytesReadable and prints as "8 GB".
        systemInfo.Append("System Memory : " + GetBytesReadable((long)SystemInfo.systemMemorySize * 1024 * 1024));
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Device Name : " + SystemInfo.graphicsDeviceName);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Device Vendor : " + SystemInfo.graphicsDeviceVendor);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Device Version : " + SystemInfo.graphicsDeviceVersion);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Max Tex Size : " + SystemInfo.maxTextureSize);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics NPOT Support : " + SystemInfo.npotSupport);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Render Textures : " + string.Format("{0} ({1})", SystemInfo.supportsRenderTextures ? "Yes" : "No", SystemInfo.supportedRenderTargetCount));
        systemInfo.AppendLine();
        systemInfo.Append("Graphics 3D Textures : " + SystemInfo.supports3DTextures);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Compute Shaders : " + SystemInfo.supportsComputeShaders);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Image Effects : " + SystemInfo.supportsImageEffects);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Cubemaps : " + SystemInfo.supportsRenderToCubemap);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Shadows : " + SystemInfo.supportsShadows);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Stencil : " + SystemInfo.supportsStencil);
        systemInfo.AppendLine();
        systemInfo.Append("Graphics Sparse Textures : " + SystemInfo.supportsSparseTextures);

        systemInfo.AppendLine();
        systemInfo.Append("Build Version : " + NetworkMgr.buildVer);

        systemInfo.AppendLine();
        systemInfo.Append("Build Type : " + NetworkMgr.GetBuildType());

        systemInfo.AppendLine();
        systemInfo.Append("Market Type : " + NetworkMgr.GetMarketType());

        string systemStr = systemInfo.ToString();

        return systemStr;
    }

    //ㅋㅋㅋ 초 간단 파일용량 표시
    public string GetBytesReadable(long i)
    {
        // Each branch picks the largest unit whose threshold (1024 to the power 1 through 6) the
        // value reaches. It shifts right by ten bits fewer than that unit needs, then divides by
        // 1024 as a double, keeping up to three decimals. Example: 1572864 reaches 0x100000, so MB
        // is chosen; 1572864 >> 10 = 1536 and 1536 / 1024 = 1.5, giving "1.5 MB".
        string sign = (i < 0 ? "-" : "");
        double readable = (i < 0 ? -i : i);

        string suffix;
        if (i >= 0x1000000000000000)
        {
            suffix = "EB";
            readable = (i >> 50);
        }
        else if (i >= 0x4000000000000)
        {
            suffix = "PB";
            readable = (i >> 40);
        }
        else if (i >= 0x10000000000)
        {
            suffix = "TB";
            readable = (i >> 30);
        }
        else if (i >= 0x40000000)
        {
            suffix = "GB";
            readable = (i >> 20);
        }
        else if (i >= 0x100000)
        {
            suffix = "MB";
            readable = (i >> 10);
        }
        else if (i >= 0x400)
        {
            suffix = "KB";
            readable = i;
        }
        else
        {
            // Values under 1024 come back as a whole byte count such as "512 B".
            return i.ToString(sign + "0 B");
        }
        readable /= 1024;

        return sign + readable.ToString("0.### ") + suffix;
    }

    public void insertBoardOPRDelegate(BoardErrorCode returnCode, Board boardRemain)
    {
        // Success and failure both show a translated notice and then close the form through
        // HidePopup; the failure code is only logged.
        if(BoardErrorCode.None == returnCode)
        {
            DBG.Log("[insertBoardOPR] Success! ");

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4153));
        }
        else
        {
            DBG.Log("[insertBoardOPR] response FAIL. returnCode : " + returnCode.ToString());

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4154));
        }

        HidePopup();
    }
}
