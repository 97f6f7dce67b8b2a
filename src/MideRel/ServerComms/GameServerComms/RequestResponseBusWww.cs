/*
 * Adapts Unity's WWW to the request bus interface. Construction starts the transfer at once with
 * the given URL, body and headers. The properties expose its text, its error and whether it has
 * finished, and Dispose releases it.
 */
using System.Collections.Generic;
using MideRel.ServerComms.Interfaces;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
    public class RequestResponseBusWww : IRequestResponseBus
    {
        private readonly WWW _www;

        public RequestResponseBusWww(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this._www = new WWW(url, postData, headers);
        }

        public string Text
        {
            get { return this._www.text; }
        }

        public string Error
        {
            get { return this._www.error; }
        }

        public bool IsDone
        {
            get { return this._www.isDone; }
        }
        
        public void Dispose()
        {
            this._www.Dispose();
        }
    }
}
