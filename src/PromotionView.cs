using System;
using UnityEngine;
using UnityEngine.UI;

// The menu's cross-promotion view: shows the downloaded promotion picture and opens the promotion
// URL when clicked. It hears MsgFacade while it lives.
public class PromotionView : MonoBehaviour, MsgMediator
{
	public RawImage image;

	void Awake()
	{
		MsgFacade.registorMediator(this);
	}

	void OnDestroy()
	{
		MsgFacade.removeMediator(this);
	}

	public void handleMsg(MsgFacade.MsgType msgId, object body, Action action)
	{
		if (msgId == MsgFacade.MsgType.UpdatePromotionUrl) {
			AsyncImageDownload.Instance.downloadImage(LocalDB.promotionImgUrl, (path, texture) => {
				if (texture != null) {
					image.texture = texture;
				}
			});
		}
	}

	public void OnClick()
	{
		Application.OpenURL(LocalDB.promotionUrl);
	}
}
