/*
 * Opens a device camera as a WebCamTexture on Awake, shows it on the object's renderer once it
 * plays, and stops or restarts it as the component is disabled or enabled. The serialized index
 * picks the camera, unless a front camera is requested. CamStarted turns true once frames of real
 * size have arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CamXface : MonoBehaviour
{
    [SerializeField] protected int      m_CamNum;
    [SerializeField] protected bool     m_UseFrontCam;
    protected WebCamTexture		m_CamTex;
	protected bool				m_CamStarted = false;
    [SerializeField]    protected int   m_TargetCamResX = 640;
    [SerializeField]    protected int   m_TargetCamResY = 480;
    [SerializeField]    protected int   m_TargetCamFPS = 24;
	
	public bool 		   CamStarted 				{ get {return m_CamStarted;}     }
	public WebCamTexture   CamTex 					{ get {return m_CamTex;    }     }

	void Awake()
	{
	    if (WebCamTexture.devices.Length > 0)
	    {
	        for (int i = 0; i < WebCamTexture.devices.Length; i++)
	        {
	            Debug.Log(string.Format("Cam # {0} is {1}", i, WebCamTexture.devices[i].name));
	            // The loop does not break, so with several front-facing devices the last one wins.
	            if (m_UseFrontCam && WebCamTexture.devices[i].isFrontFacing)
	            {
	                Debug.Log("Using front camera at cam index " + i);
	                m_CamNum = i;
	            }
	        }
	        Debug.Log("Using webcam # " + m_CamNum);
	        Debug.Log(string.Format("Requested Webcam res: {0}x{1} @ {2} fps", m_TargetCamResX, m_TargetCamResY, m_TargetCamFPS));
	        // The requested resolution and frame rate are hints; the size actually received is
	        // logged later.
	        m_CamTex = new WebCamTexture(WebCamTexture.devices[m_CamNum].name, m_TargetCamResX, m_TargetCamResY, m_TargetCamFPS);
	        StartCoroutine(StartCam());
	    }
	    else
	    {
	        Debug.LogWarning("No webcam found");
	    }
	}

	void OnEnable()
	{
        // The texture is null when no camera exists, and then enabling and disabling do nothing.
        if (m_CamTex == null)
        {
            return;
        }
        m_CamTex.Play();
	}
	
    private IEnumerator StartCam()
    {
        m_CamTex.Play();
        while (!m_CamTex.isPlaying)
        {
            yield return new WaitForSeconds(1f);
        }
        if (GetComponent<Renderer>() != null && GetComponent<Renderer>().sharedMaterial != null)
        {
            // Assigning the shared material changes every renderer that uses it. The object is
            // then turned about -Y by the reported video rotation angle.
            GetComponent<Renderer>().sharedMaterial.mainTexture = m_CamTex;
            transform.localRotation *= Quaternion.AngleAxis(m_CamTex.videoRotationAngle, Vector3.down);
        }
        Debug.Log(string.Format("Received Webcam res: {0}x{1}", m_CamTex.width, m_CamTex.height));
    }

    void Update()
	{
		// A width of 16 or less counts as no real frames yet, so CamStarted waits for the true
		// size.
		if (!m_CamStarted && m_CamTex != null && m_CamTex.isPlaying && m_CamTex.width > 16)
		{
            Debug.Log(string.Format("Received Webcam res: {0}x{1}", m_CamTex.width, m_CamTex.height));
			m_CamStarted = true;
		}
    }

	void OnDisable()
	{
		if (m_CamTex == null)
		{
			return;
		}
		m_CamTex.Stop();
	}
}
