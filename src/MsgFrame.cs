/*
 * Shows one shared message box in either an OK layout or a Yes/No layout, and forwards button
 * presses to caller-supplied callbacks. The static ActiveFrame overloads fetch the single
 * registered MsgFrame and store the text, layout, callbacks and button caption on it. They then
 * either activate the frame or refresh it in place. Refresh copies that stored state onto the NGUI
 * widgets. Active and DeActive wrap the base calls in a scale animation of the dialog body.
 * InScaleAnim and ClearScaleAnim let a new request interrupt a scale that is still running. The
 * label pivot is static, so it is shared, and DeActive resets it to Left.
 */
using UnityEngine;
using System.Collections.Generic;

internal class MsgFrame : BaseFrame
{
    /// <summary>
    /// Parameterless callback type, used for the OK/Yes action and for the No action.
    /// </summary>
    public delegate void MsgEvent();

    public enum MsgType
    {
        MSG_OK,
        MSG_YESNO,
    };

    public MsgFrame()
        : base(FrameID.MSG_FRAME, "MsgFrame")
    {
    }

    /// <summary>
    /// Resolved again on every access and null until FrameObj exists, which is why the methods test
    /// Script before they touch any widget.
    /// </summary>
    MsgFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<MsgFrameNGUI>() : null; }
    }

    private string _desc;
    private string _yesText;
    private MsgType _msgType;
    private MsgEvent _onOK;
    private MsgEvent _onCancel;
    /// <summary>
    /// When false, the OK and Yes buttons run the callback but leave the box open.
    /// </summary>
    private bool _deActiveOnOK = true;
    /// <summary>
    /// Static and shared. The seven-argument ActiveFrame sets it, and DeActive puts it back to
    /// Left, so a custom pivot lasts for a single showing.
    /// </summary>
    private static UIWidget.Pivot _pivot = UIWidget.Pivot.Left;
    public override void Active()
    {
        if (Script)
        {
            // Scales in the label's parent (the dialog body) before base activation.
            ScaleObj(Script ? Script.LabDescLabel.transform.parent.gameObject : null, true, null);
        }
        base.Active();
    }

    /// <summary>
    /// Waits one fixed-update step and then runs Active again. ActiveFrame uses it after stopping a
    /// running tween, so the scale-in starts on a later step.
    /// </summary>
    public System.Collections.IEnumerator delayActive() {
        yield return new WaitForFixedUpdate();
        Active();
    }

    public override void DeActive()
    {
        _pivot = UIWidget.Pivot.Left;
        // base.DeActive runs only from the ScaleObj completion callback. Until then the body
        // carries the iTween that InScaleAnim detects.
        ScaleObj(Script ? Script.LabDescLabel.transform.parent.gameObject : null, false, go =>
            {
                base.DeActive();
            });
    }

    public bool InScaleAnim()
    {
        if (Script) {
            // A running scale is recognised only by an iTween component on the dialog body.
            if (Script.LabDescLabel.transform.parent.gameObject.GetComponent<iTween>()!=null) {
                return true;
            }
            else {
                return false;
            } 
        }
        return false;
    }

    public void ClearScaleAnim() {
        // Needs Script to be non-null, because it dereferences the label without a check.
        iTween.Stop(Script.LabDescLabel.transform.parent.gameObject);
    }

    /// <summary>
    /// 激活生成提示
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="onOK"></param>
    public static MsgFrame ActiveOK(string desc, MsgEvent onOK = null)
    {
        return ActiveFrame(desc, MsgType.MSG_OK, onOK, null, null, true);
    }

    /// <summary>
    /// 激活生成对话
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="onYes"></param>
    /// <param name="onCancel"></param>
    public static MsgFrame ActiveYesNo(string desc, MsgEvent onYes, MsgEvent onCancel = null)
    {
        return ActiveFrame(desc, MsgType.MSG_YESNO, onYes, onCancel, null, true);
    }


    /// <summary>
    /// Sets the shared pivot and then delegates to the six-argument overload, so the pivot is in
    /// place before Refresh reads it.
    /// </summary>
    public static MsgFrame ActiveFrame(string desc, MsgType msgType, MsgEvent onOK, MsgEvent onCancel, string yesText,
                                       bool deActiveOnOK, UIWidget.Pivot pivot)
    {
        _pivot = pivot;
        return ActiveFrame(desc, msgType, onOK, onCancel, yesText, deActiveOnOK);
    }

    /// <summary>
    /// 激活生成对话
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="msgType"></param>
    /// <param name="onOK"></param>
    /// <param name="onCancel"></param>
    public static MsgFrame ActiveFrame(string desc, MsgType msgType, MsgEvent onOK, MsgEvent onCancel, string yesText = null,
                                       bool deActiveOnOK = true)
    {
        MsgFrame frame = App.UI.GetFrame(FrameID.MSG_FRAME) as MsgFrame;
        if (frame != null)
        {
            // desc must be non-null. Each literal backslash-n becomes a real line break, so the
            // config text "A\\nB" is shown on two lines.
            frame._desc = desc.Replace("\\n", "\n");
            frame._msgType = msgType;
            frame._onOK = onOK;
            frame._onCancel = onCancel;
            frame._yesText = yesText;
            frame._deActiveOnOK = deActiveOnOK;
            // A box still scaling (e.g. out, from the Yes that opened this one) stops and scales
            // in again; otherwise refresh in place if already shown, or activate.
            if (frame.InScaleAnim())
            {
                // Inside the running-animation branch, a frame that is still marked active is
                // refreshed directly and scaled in one step later. One that is not marked active
                // goes through App.UI.Active.
                if (frame.Actived)
                {
                    frame.ClearScaleAnim();
                    frame.Refresh();
                    App.Instance.StartCoroutine(frame.delayActive());
                }
                else
                    App.UI.Active(FrameID.MSG_FRAME);
                return frame;
            }
            else
            {
                if (frame.Actived)
                    frame.Refresh();
                else
                    App.UI.Active(FrameID.MSG_FRAME);
                return frame;
            }
        }
        // Null when no MsgFrame is registered, so the callers receive null.
        return frame;
    }

    public override void Init()
    {
        base.Init();
        if (Script != null)
        {
            // The OK and Yes handlers are identical. They close the box before calling _onOK, so a
            // callback that opens another box reaches ActiveFrame while this one is scaling out.
            Script.BtnOkListener.onClick = go =>
                {
                    if (_deActiveOnOK)
                        DeActive();
                    
                    if (_onOK != null)
                        _onOK();
                };
            Script.BtnYesListener.onClick = go =>
            {
                if (_deActiveOnOK)
                    DeActive();
                
                if (_onOK != null)
                    _onOK();
            };
            // No always closes the box, whatever _deActiveOnOK is, and only then runs _onCancel.
            Script.BtnNoListener.onClick = go =>
                {
                    DeActive();
                    if (_onCancel != null)
                    {
                        _onCancel();
                    }
                };
            //init text
            Script.BtnNoListener.GetComponentsInChildren<UILabel>(true)[0].text = TextConfig.dic[8195].value;
            // These captions are set once here. Refresh later overwrites the Yes caption with
            // _yesText or text entry 2511.
            Script.BtnYesListener.GetComponentsInChildren<UILabel>(true)[0].text = TextConfig.dic[8196].value;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script != null)
        {
            Script.LabDescLabel.pivot = _pivot;
            Script.LabDescLabel.text = _desc;
            SetLabPos();
            // MSG_OK shows only the OK button, and MSG_YESNO shows only Yes and No.
            NGUITools.SetActive(Script.BtnOkListener.gameObject, _msgType == MsgType.MSG_OK);
            NGUITools.SetActive(Script.BtnYesListener.gameObject, _msgType == MsgType.MSG_YESNO);
            NGUITools.SetActive(Script.BtnNoListener.gameObject, _msgType == MsgType.MSG_YESNO);
            UILabel label = (_msgType == MsgType.MSG_OK ? Script.BtnOkListener : Script.BtnYesListener)
                    .GetComponentInChildren<UILabel>();
            // The caption goes on the OK button or the Yes button, whichever the layout uses, and
            // falls back to text entry 2511 when no custom text was given.
            label.text = string.IsNullOrEmpty(_yesText) ? TextConfig.dic[2511].value : _yesText;
        }
    }

    private void SetLabPos()
    {
        // Only Left and Center reposition the label. Any other pivot keeps the label's current
        // position.
        switch (_pivot)
        {
            case UIWidget.Pivot.Left:
                Script.LabDescLabel.transform.localPosition = new Vector3(-209, 5, -1);
                break;
            case UIWidget.Pivot.Center:
                Script.LabDescLabel.transform.localPosition = Vector3.zero;
                break;
        }
    }
}
