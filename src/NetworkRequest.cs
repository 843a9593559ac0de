/*
 * Pairs a queued request with its built form, and keeps the live HTTP request so Terminate can
 * abort it.
 */
using UnityEngine;

public class NetworkRequest 
{
	public RequestData request_data;
	public WWWForm form;
	public IHTTPRequest processing_request = null;
	
	public NetworkRequest(RequestData request_data, WWWForm form)
	{
		this.request_data = request_data;
		this.form = form;
	}
	
	public void Terminate()
	{
		if (processing_request != null) processing_request.terminate();
	}
}
