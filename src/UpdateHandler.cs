/*
 * Checks a remote master descriptor and a cosmetics version file, then downloads newer data files
 * into the app's persistent data folder. CheckForUpdates with a DataControlScript must run first,
 * because every path asks that script for local file versions and tells it when a file is
 * replaced. It then starts the descriptor and cosmetics checks as two coroutines running side by
 * side. The descriptor also carries ad timings, event and icon settings, an important message and
 * data handed to other scripts, and can open the update dialog with patch notes. A prod or beta
 * choice stored in PlayerPrefs picks the folder that files come from.
 */
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpdateHandler : MonoBehaviour
{
    public Toggle betaToggle;
    public TextMeshProUGUI versionText;
    public TextMeshProUGUI logText;
    public UpdateDialogScript updateDialogScript;
    public ImportantMessageDialogScript importantMessageScript;

    private DataControlScript controlScript;

    private string BASE_URL = "https://www.statsapp.example/app-data/";
    private string MASTER_FILE = "master.json";
    private string PATCHNOTES_FILE = "latestpatch";
    private string COSMETICS_VERSION_URL = "https://storage.googleapis.com/example-bucket/cosmetics-version.json";
    private string COSMETICS_DATA_URL = "https://www.statsapp.example/app-data/prod/cosmetics.json";
    /// <summary>
    /// Chooses the prod or beta folder in getURL. It is read from PlayerPrefs on each check and
    /// defaults to prod.
    /// </summary>
    private bool prod = true;

    private string logString = string.Empty;


    public void CheckForUpdates(DataControlScript controlScript){
        this.controlScript = controlScript;
        prod = PlayerPrefs.GetInt("UPDATE_PROD", 1) == 1;
        Debug.Log("Updater in Prod Mode: " + prod);
        betaToggle.isOn = prod;
        CheckForUpdates();
    }

    public void deleteFiles(){
        var path = Path.Combine(Application.persistentDataPath, "data/");
        Directory.Delete(path,true);
        addToLog("Persisted Data has been purged, restart the App to reload all assets.");
    }

    public void CheckForUpdates(){
        StartCoroutine(getMasterDescriptor());
        StartCoroutine(geCosmeticsVersion());
    }

    public void betaSwitched(bool toValue){
        // A call with the value already held writes nothing. A change is saved but only used by
        // the next check, since nothing is fetched here.
        if(prod == toValue){
            return;
        }
        prod = toValue;
        
        Debug.Log("Beta Switched to Prod: " + prod);

        PlayerPrefs.SetInt("UPDATE_PROD", prod ? 1 : 0);
    }

    string getURL(string file, string ext = ""){
        // The tick count makes every URL unique, so a cached reply is not reused. In prod the
        // master file becomes "prod/master.json?t=" followed by the ticks.
        return BASE_URL + (prod ? "prod/" : "beta/") + file + ext + "?t=" + DateTime.Now.Ticks;
    }

    public IEnumerator getMasterDescriptor()
    {

        WWW www = new WWW(getURL(MASTER_FILE));

        yield return www;
        if (www.error == null || www.error.Length == 0) // Got Descriptor!
        {
            Processjson(www.text);
        }
        else //no internet connection 
        {
            versionText.SetText("Unable to load Master Descriptor");
            Debug.Log("Error Getting Descriptor: " + www.error);
        }
    }

    public IEnumerator geCosmeticsVersion(){
        WWW www = new WWW(COSMETICS_VERSION_URL + "?t=" + DateTime.Now.Ticks);

        yield return www;
        if (www.error == null || www.error.Length == 0)
        {


            var cv = JsonUtility.FromJson<CosmeticsVersion>(www.text);

            var currentV = controlScript.getFileVersion("cosmetics");

            Debug.Log("Current Cosmetic V: " + currentV + " - External Version: " + cv.version);

            // Downloads only when the server's number is higher. Waiting on the nested coroutine
            // keeps the download inside this one.
            if(currentV < cv.version){
                yield return DownloadCosmeticsFile();
            }


        }
        else //no internet connection 
        {
            addToLog("Unable to load Cosmetics Version: " + www.error);
            
        }   
    }

    private void Processjson(string json)
    {
        addToLog("Master Descriptor Found for " + (prod ? "Prod" : "Beta"));
        MasterDescriptor master = JsonUtility.FromJson<MasterDescriptor>(json);

        var thisV = Application.version;
        var remoteV = "";

        Debug.Log("A: " + master.appVersions.android + "  | I: " + master.appVersions.ios);

        PlayerPrefs.SetInt("REWARD_HOURS", master.adTime.rewarded);
        PlayerPrefs.SetInt("REGULAR_MINUTES", master.adTime.regular);

        Debug.Log("Ad Times Found: " + master.adTime.rewarded + " and " + master.adTime.regular);

        if(Application.platform == RuntimePlatform.IPhonePlayer){
            remoteV = master.appVersions.ios;
        }
        else {
            remoteV = master.appVersions.android;
        }

        // Versions are compared segment by segment, so "1.10.0" is older than "2.0.0".
        var localVersion = new Version(thisV);
        var remoteVersion = new Version(remoteV);
        

        versionText.SetText("Versions - Latest: " + remoteV + " | This: " + thisV);

        Debug.Log("Latest: " + remoteV + " | This: " + thisV);

        // A prompt needs a remote version that differs, is not turned off globally or skipped for
        // that exact version, and is actually higher. Remote "1.2.0" against local "1.3.0" differs
        // but shows nothing.
        if(!remoteV.Equals(thisV)){
            Debug.Log("Newer version available");

            var showDialog = PlayerPrefs.GetInt("NEVER_SHOW_UPDATE", 0) == 0;

            if(showDialog){
                showDialog = PlayerPrefs.GetInt("SKIP_VERSION_" + remoteV, 0) == 0;

                if(!showDialog){
                    Debug.Log("Skipping this version.");
                }
            }
            

            if(showDialog && remoteVersion > localVersion){
                StartCoroutine(getPatchNotes(thisV, remoteV));
            }
        }

        PlayerPrefs.SetString("CURRENT_EVENT", master.properties.currentEvent);
        PlayerPrefs.SetInt("HIDE_ICONS", master.properties.hideIcons2);

        // Defaults to -1, so the first run triggers the icon fix unless the server also sends -1.
        // After that, the fix runs only when the server's value changes.
        var currentIconsLaunches = PlayerPrefs.GetInt("ICONS_LAUNCHES", -1);
        PlayerPrefs.SetInt("ICONS_LAUNCHES", master.properties.iconsLaunches);

        if(currentIconsLaunches != master.properties.iconsLaunches){
            IconRemovalScript.FixIcons();
        }

        // A message of one character or less is treated as no message.
        if(master.importantMessage.message.Length > 1){
            importantMessageScript.showIfNeeded(master.importantMessage);
        }

        foreach (FileDescriptor fd in master.files)
        {
            var remoteFV = fd.version;
            var localFV = controlScript.getFileVersion(fd.type);

            // -1 marks a type the control script does not hold, which is skipped.
            if(localFV == -1){
                Debug.Log("File no longer in App, ignoring: " + fd.type);
                continue;
            }

            // Only a higher server version is fetched, and only when the app meets the file's
            // minVersion. Each download runs as its own coroutine.
            if(remoteFV > localFV){
                Debug.Log("Newer file on server: " + fd.type);

                var minAppVersionRequired = new Version(fd.minVersion);

                // A newer file can need a newer app. minVersion is compared the same way.
                if(minAppVersionRequired > localVersion){
                    Debug.Log("File requires newer App version");
                    continue;
                }

                StartCoroutine(DownloadFile(fd));
            }
            
        }

        FindObjectOfType<EmoteAppControlScript>().LoadData(master.emotesApp);
        FindObjectOfType<MapChestScript>().SetRemoteData(master.pvpMap);

        addToLog("Master Descriptor Completed for " + (prod ? "Prod" : "Beta"));
    }

    public void addToLog(string message){
        Debug.Log(message);
        // The newest message goes first, and the log keeps growing for the life of the object.
        logString = message + "\n" + logString;
        logText.SetText(logString);
    }

    /// <summary>
    /// Writes the reply to data/&lt;type&gt; under the persistent data path, creating the folder if
    /// needed, then tells the control script to reload that type. A write failure reaches only the
    /// debug log, not the on-screen log.
    /// </summary>
    public IEnumerator DownloadFile(FileDescriptor fd)
    {

        WWW www = new WWW(getURL(fd.type, ".json"));

        yield return www;
        if (www.error == null || www.error.Length == 0)
        {
            try {
                var filePath = Path.Combine(Application.persistentDataPath, "data/" + fd.type);
                FileInfo file = new FileInfo(filePath);
                file.Directory.Create();
                File.WriteAllText(file.FullName, www.text);
                Debug.Log("File Downloaded: " + fd.type + " version: " + fd.version);
                addToLog("File Downloaded: " + fd.type + " version: " + fd.version);
                controlScript.UpdateData(fd.type);
            }
            catch (Exception e){
                Debug.Log(e);
            }
            
        }
        else //no internet connection 
        {
            Debug.Log("Error Download File (" + getURL(fd.type, ".json") + "): " + www.error);
            addToLog("Error Downloading File " + fd.type + " : " + www.error);
        }



    }

    /// <summary>
    /// Works like DownloadFile, but uses the fixed cosmetics URL with no prod or beta folder and
    /// saves to data/cosmetics.
    /// </summary>
    public IEnumerator DownloadCosmeticsFile()
    {

        Debug.Log("Downloading Cosmetics File");

        WWW www = new WWW(COSMETICS_DATA_URL + "?t=" + DateTime.Now.Ticks);
        string fileType = "cosmetics";

        yield return www;
        if (www.error == null || www.error.Length == 0)
        {
            try {
                var filePath = Path.Combine(Application.persistentDataPath, "data/" + fileType);
                FileInfo file = new FileInfo(filePath);
                file.Directory.Create();
                File.WriteAllText(file.FullName, www.text);
                addToLog("File Downloaded: " + fileType);
                controlScript.UpdateData(fileType);
            }
            catch (Exception e){
                Debug.Log(e);
            }
            
        }
        else //no internet connection 
        {
            addToLog("Error Downloading File " + fileType + " : " + www.error);
        }
    }


    /// <summary>
    /// Opens the update dialog only when the notes download succeeds; otherwise the user sees
    /// nothing.
    /// </summary>
    public IEnumerator getPatchNotes(string version, string latestVersion)
    {
        WWW www = new WWW(getURL(PATCHNOTES_FILE));

        yield return www;

        if (www.error == null || www.error.Length == 0)
        {
            updateDialogScript.ShowDialog(version, latestVersion, www.text);
        }
        else //no internet connection 
        {

            Debug.Log("Error Getting Notes: " + www.error);
        }
    }



}
