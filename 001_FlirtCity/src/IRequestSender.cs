/*
 * Server request sender that can wrap another sender and later unwrap it, forming a chain. It
 * queues ServerRequest items, holds a session id and drops registered answer handlers.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public interface IRequestSender {
	void Wrap(IRequestSender toWrap);
	IRequestSender Unwrap(bool termination);
	void SetAnswerHandler(ServerCommunicator.AnswerHandler parseAnswer);
	void SetSID(string value);
	void AddRequest(ServerRequest sr);
	void AddRequests(List<ServerRequest> requests);
	ILoadable GetLoader();
	void Reset();
	void ClearDestroyableSenders();
	void ClearSender(IGetRequestAnswer sender);
	bool hasSID { get; }
	void AddLastRequestInfo(StringBuilder sb);
}
