#region Using Libraries
using System;
using UnityEngine;
using Protocol;
#endregion
/// <summary>
/// 待回复消息(消息重连用)
/// </summary>
public class WWaitMessage
{
    /// <summary>
    /// 重发计数
    /// </summary>
    private sbyte mResendNum;
    /// <summary>
    /// 重发计时器
    /// </summary>
    private WTimer mTimer;
    /// <summary>
    /// 重发ID
    /// </summary>
    private MsgID _resendId;
    /// <summary>
    /// 等待ID
    /// </summary>
    private MsgID _waitId;
    /// <summary>
    /// 发送消息参数 
    /// </summary>
    private System.Object _msg;
    /// <summary>
    /// 允许多次输入
    /// </summary>
    private bool _only = false;
	/// <summary>
	/// 重设
	/// </summary>
	public void Reset(MsgID rid, MsgID wid, System.Object msg,bool only)
	{
		// The timer is re-armed to 10 s. The count starts at 1, so the first expiry already drops
		// it to 0 and logs "No response".
		_resendId = rid;
		_waitId = wid;
		_msg = msg;
        _only = only;
		mTimer = new WTimer(-1.0F);
		mTimer.SetTimer(10.0F);
		mResendNum = 1;
	}

    public WWaitMessage(MsgID rid, MsgID wid, System.Object msg, bool only)
    {
        Reset(rid, wid, msg, only);
    }	

    /// <summary>
    /// Dropping the timer turns Update into a no-op until Reset arms it again.
    /// </summary>
    public void FinishWait()
    {
        if (mTimer != null)
        {
            mTimer = null;
        }

        _msg = null;
    }

    public void Update()
    {
        if (mTimer == null)
            return;

        if (mTimer.IsExpired(false))
        {
            // The count stops at 0 rather than wrapping around. The timer is re-armed before the
            // count check, so after the error the log repeats every 10 s.
            if (this.mResendNum > 0)
                this.mResendNum--;
            this.mTimer.SetTimer(10.0F);

            if (this.mResendNum <= 0)
            {
                Debug.LogError("No response ! send id : " + resendID + " wait id : " + waitId);
            }
        }

    }
	
	public MsgID resendID
	{
		get
		{
			return this._resendId;
		}
	}
	
	public MsgID waitId
	{
		get
		{
			return _waitId;
		}
	}

    public sbyte resendNum
    {
        get
        {
            return mResendNum;
        }
    }

    public System.Object msg
    {
        get
        {
            return _msg;
        }
    }

    public bool only
    {
        get
        {
            return _only;
        }
    }
}
