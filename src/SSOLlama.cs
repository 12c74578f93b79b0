/*
 * Llama offer record whose price, limit and expiry stay strings, unparsed here.
 */
using System;

[Serializable]
public class SSOLlama {
	public string title;
	public string description;
	public string price;
	public string daily_limit;
	public string expires_at;
}
