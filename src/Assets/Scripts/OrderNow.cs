/*
 * Shows a contact dialog for ordering the current wardrobe configuration, then posts that
 * configuration, the user's contact details and up to four screenshots to a mail endpoint as a
 * form. The dialog opens only when at least one product exists, and only after EmailSnaps has
 * captured its snapshots. Closing the dialog clears the fields, unblocks interaction and discards
 * the snapshots. Submitting validates the email, starts the upload coroutine and closes the
 * dialog, in that order.
 */
#region Using Directives
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
#endregion

public class OrderNow : Singleton<OrderNow>
{
	public const string EMAIL_TO_SUFFIX = "+android";

	[SerializeField] protected GameObject m_ContactUsDlg;
	[SerializeField] protected InputField m_Email;
	[SerializeField] protected InputField m_Phone;

	[SerializeField] protected GameObject m_BackWall;
	[SerializeField] protected GameObject m_LeftWall;
	[SerializeField] protected GameObject m_RightWall;

	string emailMsg = "Email message";
	
	/// <summary>
	/// Function to toggle the dialog
	/// </summary>
	/// <param name="show">To show the popup or not</param>
	public void ShowDialog(bool show)
	{
		if (show)
		{
			// With an empty product list only a toast appears: no snapshots are taken and the
			// dialog stays closed.
			if (Singleton<ConfigManager>.Instance.GetProductList().Length < 1)
			{
				Singleton<DlgManager>.Instance.ShowToastMessage("Plase add a section first to order wardrobes");
				return;
			}
			// Interaction is blocked and the dialog shown inside the callback, so both happen only
			// once the snapshot capture reports back.
			Singleton<EmailSnaps>.Instance.TakeSnaps(()=>
			{
				Singleton<DlgManager>.Instance.BlockInteraction(true);
				m_ContactUsDlg.SetActive(true);
			}, false);
		}
		else
		{
			// make sure the fields are cleared
			m_Email.text = string.Empty;
			m_Phone.text = string.Empty;
			
			m_ContactUsDlg.SetActive(false);
			Singleton<DlgManager>.Instance.BlockInteraction(false);
			Singleton<EmailSnaps>.Instance.ClearSnaps();
		}
	}


	/// <summary>
	/// Validate email and send form to server;
	/// </summary>
	public void SubmitBtnTapped()
	{
		if (!IsValidEmail(m_Email.text.Trim()))
		{
			Singleton<DlgManager>.Instance.ShowMessage("Invalid Email",
													"Please enter a valid email address", null);
			return;
		}

		// StartCoroutine runs SendForm synchronously up to its first yield, so the email and phone
		// text and the snapshot bytes are read before ShowDialog(false) below clears them.
		StartCoroutine(SendForm());
		ShowDialog(false);
		// This toast is scheduled on its own and fires whether or not the upload has finished or
		// failed.
		Singleton<NorvanorUtil>.Instance.WaitAndExecute(30, ()=>{
			Singleton<DlgManager>.Instance.ShowToastMessage("Sending message to Urban Ladder customer service..");
		});
	}
	
	
	/// <summary>
	/// Packages all the form data and sends it to place an order.
	/// </summary>
	/// <returns>Coroutine enumerator</returns>
	IEnumerator SendForm ()
	{
		Singleton<AnalyticsManagerV3>.Instance.LogSocialShare("Submit", "Reach Us");

		// The body starts with the full configuration string; the contact details are appended
		// after it as an HTML paragraph.
		string msgBody = Singleton<ConfigManager>.Instance.GetFullConfig();
		Debug.Log("config: "+msgBody);

		WWWForm form = new WWWForm();
		form.AddField("mailto", "wardrobes+android@store.example");
		form.AddField("subject", "Reach Us - Urban Storage App");
		// The cc address is the untrimmed field text, while validation checked the trimmed value.
		form.AddField("ccto", m_Email.text);

		// Email body
		msgBody += "<p>";
		msgBody += "contact email: "+m_Email.text+"<br>";
		msgBody += "contact phone: "+m_Phone.text+"<br>";
		msgBody += "</p>";
		form.AddField ("body", msgBody);
		
		//add screenshots
		if (Singleton<EmailSnaps>.Instance.ImageData1 != null)
		{
			form.AddField("img1", Convert.ToBase64String(Singleton<EmailSnaps>.Instance.ImageData1));
		}
		if (Singleton<EmailSnaps>.Instance.ImageData2 != null)
		{
			form.AddField("img2", Convert.ToBase64String(Singleton<EmailSnaps>.Instance.ImageData2));
		}
		if (Singleton<EmailSnaps>.Instance.ImageData3 != null)
		{
			form.AddField("img3", Convert.ToBase64String(Singleton<EmailSnaps>.Instance.ImageData3));
		}
		if (Singleton<EmailSnaps>.Instance.ImageData4 != null)
		{
			form.AddField("img4", Convert.ToBase64String(Singleton<EmailSnaps>.Instance.ImageData4));
		}
		Singleton<EmailSnaps>.Instance.ClearSnaps();
		
		float mailStartTime = Time.time;
		WWW contactURL = new WWW("https://mailer.example/contact/sendMailV3.php", form);
		// The first loop polls once per frame while the upload is incomplete, logging progress;
		// the second waits for the response to finish.
		while (contactURL.uploadProgress < 1 && !contactURL.isDone)
		{
			yield return new WaitForEndOfFrame();
			Debug.Log("Upload progress: "+contactURL.uploadProgress);
		}
		while (!contactURL.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("Upload progress: "+contactURL.uploadProgress);
		Debug.Log("Mail uploaded in "+ (Time.time-mailStartTime));
		// A transport error is reported first; otherwise any response containing "error" in any
		// letter case counts as failure, e.g. "Error: quota".
		if (!string.IsNullOrEmpty(contactURL.error))
		{
			Singleton<DlgManager>.Instance.ShowToastMessage("Can't connect to customer service.\nPlease check your internet connection");
			Debug.Log("Error in connecting to server - "+ contactURL.error);
		}
		else if(contactURL.text.ToLower().Contains("error"))
		{
			Singleton<DlgManager>.Instance.ShowToastMessage("Can't connect to customer service.\nPlease try later");
			Debug.Log("Error in connecting to server - "+ contactURL.text);
		}
		else
		{
			Singleton<DlgManager>.Instance.ShowToastMessage("Information sent to our customer service.\nThey will get in touch with you shortly");
			Debug.Log("Server response : "+contactURL.text);
			Singleton<AnalyticsManagerV3>.Instance.LogSocialShareSuccess("Submit");
		}
	}

	
	#region validating email
	
	/// <summary>
	/// Function to validate an email
	/// </summary>
	/// <param name="strIn">Email to validate</param>
	/// <returns>True if valid otherwise false</returns>
	public bool IsValidEmail(string strIn)
	{
		// Return true if strIn is in valid e-mail format.
		if (String.IsNullOrEmpty(strIn))
		{
			return false;
		}
		// Everything after the first @ is passed to DomainMapper, so "a@b@c" maps the domain part
		// "b@c".
		strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);

		return Regex.IsMatch(strIn,
			@"^(?(" + "\"" + @")("+ "\"" + @".+?(?<!\\)"+ "\"" + @"@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
			@"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
			RegexOptions.IgnoreCase);
	}
		

	private string DomainMapper(Match match)
	{
		// IdnMapping class with default property values.
		IdnMapping idn = new IdnMapping();

		string domainName = match.Groups[2].Value;
		try
		{
			// Converts an internationalized domain to its ASCII form; if conversion throws, the
			// original domain is kept and the pattern match decides.
			domainName = idn.GetAscii(domainName);
		}
		catch (ArgumentException)
		{
			
		}
		return match.Groups[1].Value + domainName;
	}
	#endregion
}
