/*
 * Combines two request senders behind one IRequestSender. Ordinary requests, the loader, SID
 * status and last-request info all come from the main sender. AddMinorRequest sends to the minor
 * sender once it has a SID and falls back to the main one before that. The SID, the answer handler
 * and clearing or resetting are forwarded to both senders, main first; wrapping and unwrapping are
 * refused with NotSupportedException.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace Communication
{
    public class DoubleRequestSender : IRequestSender
    {
        private readonly IRequestSender mMainRequestSender;
        private readonly IRequestSender mMinorRequestSender;
        private readonly IRequestSender[] mAllSenders;
        
        public DoubleRequestSender(IRequestSender mainRequestSender, IRequestSender minorRequestSender)
        {
            mMainRequestSender = mainRequestSender;
            mMinorRequestSender = minorRequestSender;

            // Fixed two-element array used to forward broadcast calls in the order main, then
            // minor.
            mAllSenders = new IRequestSender[]{ mMainRequestSender, mMinorRequestSender };
        }

        public void AddMinorRequest(ServerRequest sr)
        {
            // Until the minor sender has a session ID, minor requests go through the main sender
            // instead.
            if (mMinorRequestSender.hasSID)
            {
                mMinorRequestSender.AddRequest(sr);
            }
            else
            {
                mMainRequestSender.AddRequest(sr);
            }
        }

        #region IRequestSender

        void IRequestSender.Wrap(IRequestSender toWrap)
        {
            throw new System.NotSupportedException();
        }

        IRequestSender IRequestSender.Unwrap(bool termination)
        {
            throw new System.NotSupportedException();
        }

        void IRequestSender.SetAnswerHandler(ServerCommunicator.AnswerHandler parseAnswer)
        {
            foreach (var sender in mAllSenders)
                sender.SetAnswerHandler(parseAnswer);
        }

        bool IRequestSender.hasSID
        {
            // Reports only the main sender's state; the minor sender can still lack a SID when
            // this is true.
            get { return mMainRequestSender.hasSID; }
        }

        void IRequestSender.SetSID(string value)
        {
            foreach (var sender in mAllSenders)
                sender.SetSID(value);
        }

        void IRequestSender.AddRequest(ServerRequest sr)
        {
            mMainRequestSender.AddRequest(sr);
        }

        void IRequestSender.AddRequests(List<ServerRequest> requests)
        {
            mMainRequestSender.AddRequests(requests);
        }

        ILoadable IRequestSender.GetLoader()
        {
            return mMainRequestSender.GetLoader();
        }

        void IRequestSender.Reset()
        {
            foreach (var sender in mAllSenders)
                sender.Reset();
        }

        void IRequestSender.ClearDestroyableSenders()
        {
            foreach (var sender in mAllSenders)
                sender.ClearDestroyableSenders();
        }

        void IRequestSender.ClearSender(IGetRequestAnswer senderClient)
        {
            foreach (var sender in mAllSenders)
                sender.ClearSender(senderClient);
        }

        void IRequestSender.AddLastRequestInfo(StringBuilder sb)
        {
            mMainRequestSender.AddLastRequestInfo(sb);
        }
        #endregion
    }
}
