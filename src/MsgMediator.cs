using System;
using UnityEngine;

/// <summary>
/// 消息调解器
/// </summary>
public interface MsgMediator
{
    /// <summary>
    /// 调解消息处理流程
    /// </summary>
    /// <param name="msgId">消息Id</param>
    /// <param name="body">消息体</param>
    /// <param name="action">处理方法</param>
    void handleMsg(MsgFacade.MsgType msgId, object body, Action action);
	
}    // MsgMediator
