/*
 * Fetches the server notice list before server selection, retrying on empty replies and on
 * timeouts. Begin shows a waiting popup and sends the first request. Update polls each frame until
 * the list is done, then shows the first notice with buttons that depend on its type, or gives up
 * after the retries and sends the player back to title. ConvertDataTime rewrites date markers in
 * the notice text.
 */
using System;
using UnityEngine;
using CalviLor;

[System.Serializable]
public class NoticePhase : Phase
{
	/// <summary>
	/// WAIT_TIME is seconds of real time per request. TRY_REQ_COUNT is the number of retries after
	/// the first request, so at most four requests are sent.
	/// </summary>
	public const float WAIT_TIME = 30.0f;
	public const short TRY_REQ_COUNT = 3;
	
	/// <summary>
	/// True while a reply is awaited; once it is false, Update does nothing more.
	/// </summary>
	protected bool _requestNoticeList;
	protected float _requestTiming;
	protected short _tryRequestCount;
	
	public NoticePhase()
	{
	}
	
	public override void Begin ()
	{
		NetEventHandler net = NetEventHandler.instance;
		net.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Title), StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Message));
		
		net.RequestNoticeList();
		
		_requestNoticeList = true;
		_requestTiming = Time.realtimeSinceStartup;
		_tryRequestCount = 0;
	}
	
	public override void End ()
	{
		base.End ();
	}
	
	public override void Update ()
	{
		base.Update ();
		
		NetEventHandler net = NetEventHandler.instance;
		
		if(_requestNoticeList)
		{
			if(net.IsDoneNoticeList())
			{
				net.ParseNoticeList();
				
				//   Check request results
				if(net.noticeListRoot._noticeList.Count > 0)
				{
					//   Received noticelist
					_requestNoticeList = false;
					
					PopupWindow._instance.End();
					
					//   WE'RE CONSIDERING THE SINGLE LIST!!!
					var noticeData = net.noticeListRoot._noticeList[0];
					
					Debug.LogWarning("NoticeType : " + noticeData._type);
					
					NetEventHandler.NoticeType noticeType = (NetEventHandler.NoticeType)noticeData._type;
					
					// Order matters: newline and date markers are replaced before "##" becomes
					// "#", so an escaped hash can't turn into a new marker.
					noticeData._text = noticeData._text.Replace("#NL#", "\n");
					noticeData._text = ConvertDataTime(noticeData._text);
					noticeData._text = noticeData._text.Replace("##", "#");
					
					switch (noticeType)
					{
					case NetEventHandler.NoticeType.CommonNotice:
					case NetEventHandler.NoticeType.EventNotice:
						net.BeginPopup(new PopupWindow.Func1(OnOKButton), null, StringTable._instance.GetItem(StringTable.StringId.POP_Notice_Title), noticeData._text);
						break;
						
					case NetEventHandler.NoticeType.UpdateNotice:
						// An update notice's only action returns to base instead of going on to
						// server selection.
						net.BeginPopup(
							new PopupWindow.Func1(net.ReturnToBase),
							null,
							StringTable._instance.GetItem(StringTable.StringId.POP_Notice_Title),
							noticeData._text
							);
						break;
						
					case NetEventHandler.NoticeType.LinkNotice:
						// A link notice pairs a button that does nothing with one that returns to
						// base. It sets the popup's link from two settings joined together.
						net.BeginPopup(new PopupWindow.Func1(delegate() {}), new PopupWindow.Func1(net.ReturnToBase),
						               StringTable._instance.GetItem(StringTable.StringId.POP_Notice_Title),
						               noticeData._text
						               );
						PopupWindow._instance.SetURL(Setting.instance.GetStringValue("/setting/game/notice_link") + Setting.instance.GetStringValue("/setting/version_name"));
						break;
					}
				}
				else
				{
					//   Empty list????
					net.BeginPopup(new PopupWindow.Func1(OnOKButton), null, StringTable._instance.GetItem(StringTable.StringId.POP_Notice_Title), "Error! Empty notice!");
					
					Debug.LogWarning("NoticeList - Request failed! (Empty list) req count : " + _tryRequestCount);
					
					// The counter is shared with the timeout branch, so empty replies and timeouts
					// together use up the three retries.
					if(TRY_REQ_COUNT > _tryRequestCount)
					{
						_tryRequestCount++;
						
						net.RequestNoticeList();
						_requestTiming = Time.realtimeSinceStartup;
						Debug.LogWarning("try again1");
					}
					else
					{
						_requestNoticeList = false;
						PopupWindow._instance.End();
						net.BeginPopup(new PopupWindow.Func1(GUIEventHandler1.instance.OnBackToTitle), null,
						               StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Failed_EmptyList_Title),
						               StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Failed_EmptyList_Message)
						               );
					}
				}
			}
			else
			{
				// Are we out of time?
				if(_requestTiming + WAIT_TIME < Time.realtimeSinceStartup)
				{
					// Reached once 30 s of real time have passed since the last request was sent.
					_requestNoticeList = false;
					
					PopupWindow._instance.End();
					
					//   Request failed! (time out!)
					Debug.LogWarning("NoticeList - Request failed! (Time out) req count : " + _tryRequestCount);
					
					if (TRY_REQ_COUNT > _tryRequestCount)
					{
						_tryRequestCount++;
						
						net.RequestNoticeList();
						_requestTiming = Time.realtimeSinceStartup;
						// Set again because it was cleared above, before the retry decision.
						_requestNoticeList = true;
						
						Debug.LogWarning("try again - timeout");
					}
					else
					{
						net.BeginPopup(new PopupWindow.Func1(GUIEventHandler1.instance.OnBackToTitle), null,
						               StringTable._instance.GetItem( StringTable.StringId.POP_Request_NoticeList_Failed_TimeOut_Title ),
						               StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Failed_TimeOut_Message)
						);
					}
				}
			}
		}
	}
	
	public void OnOKButton()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		net.BeginSelectServerPhase();
	}
	
	public void OnCancelButton()
	{
		GUIEventHandler1.instance._OnBackToTitle();
	}
	
	public void OnPopOKButton()
	{
		NetEventHandler net = NetEventHandler.instance;
	}
	
	public override void OnBackButton()
	{
		base.OnBackButton ();
		
		OnCancelButton();
	}
	
	public override bool isOnlinePhase ()
	{
		return false;
	}
	
	/// <summary>
	/// Finds "#DT" markers whose closing '#' sits exactly 30 characters after the start. It parses
	/// the 25 characters from offset 4 with DateTime.TryParse and swaps the whole 31-character
	/// marker for the DateTime's ToString text; a failed parse gives DateTime.MinValue's text.
	/// Markers of other lengths are left as they are.
	/// </summary>
	string ConvertDataTime(string src)
	{
		// Find all sub strings: #DTYYYYMMDD HH:MM:SS#
		System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> subStrings = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
		
		// The scan stops 30 characters before the end, so a string of 30 characters or fewer comes
		// back unchanged. After a match, i jumps to the closing '#'.
		for(int i=0; i<src.Length-30; ++i)
		{
			if ("#DT" == src.Substring(i, 3))
			{
				int lastPos = -1;
				
				// find '#' close...
				for(int j=i+4; j<src.Length; ++j)
				{
					if (src[j] == '#')
					{
						lastPos = j;
						break;
					}
				}
				
				// found
				if (lastPos != -1)
				{
					subStrings.Add(new System.Collections.Generic.KeyValuePair<int, int>(i, lastPos));
					i = lastPos;
				}
			}
		}
		
		// Positions were recorded in the original string, so totalDiff carries the length change
		// of earlier replacements. E.g. a 19-character result shortens the text by 12 and moves
		// later markers 12 to the left.
		int totalDiff = 0;
		
		foreach(var data in subStrings)
		{
			if (data.Value - data.Key == 30)
			{
				//   CONVERT TIME!
				string origTime = src.Substring(data.Key + 4 + totalDiff, 25);
				DateTime myTime = new DateTime();
				DateTime.TryParse(origTime, out myTime);
				string changedTime = myTime.ToString();
				
				Debug.Log(changedTime);
				
				src = src.Remove(data.Key + totalDiff, 31);
				src = src.Insert(data.Key + totalDiff, changedTime);
				
				totalDiff += (changedTime.Length - 31);
			}
		}
		
		return src;
	}
}
