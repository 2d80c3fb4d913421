/*
 * Finds .tv channel files in the configured folders, loads each one into a Channel, and sorts the
 * channels into lookup lists. NumberedChannels is indexed by channel number and keeps null gaps;
 * the other lists hold unlisted, static, filler, clashing and by-name channels. ScanForChannels
 * first collects the file paths, then loads the static fallback, then calls SortChannels, which
 * rebuilds every list from those paths. A number clash is settled by moving one channel to the
 * first free slot and saving it. Later edits (new channels, list imports, unlisting and
 * reordering) pick numbers through GetSafeChannelNumber and write changed channels back with Save.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;

public class Channels : MonoBehaviour
{

    /// <summary>
    /// Loaded from Static/Static.tv under the settings folder, then replaced by a random static
    /// channel once SortChannels finds any. GetRandomChannel returns it when there are no static
    /// channels.
    /// </summary>
    public Channel StaticFallbackChannel;
    string staticChannelName = "Static";

    /// <summary>
    /// This is the count of slots in NumberedChannels, null gaps included, so it is one more than
    /// the highest slot index.
    /// </summary>
    public int maxChannelNumber => NumberedChannels.Count;

    //LOADING
    void Awake(){
        // Scanning in Awake fills the channel lists before any Start method runs.
        tuner = FindObjectOfType<FakeTVTuner>();
        ScanForChannels();
    }

    public void FindTuner(){
        tuner = FindObjectOfType<FakeTVTuner>();
    }

    void Update(){

    }

    /// <summary>
    /// Holds the paths of the .tv files found by the folder scan; SortChannels loads each one.
    /// LoadChannelNames clears and refills it.
    /// </summary>
    public List<string> channelNames;
    /// <summary>
    /// Holds the folder specs already scanned in this pass. They are compared before '*' is
    /// trimmed, so "X" and "X*" are both scanned.
    /// </summary>
    public List<string> pathsScanned;

    public List<Channel> AllScannedChannels = new List<Channel>();
    /// <summary>
    /// The index is the channel number and unused numbers hold null. Unlisted channels, including
    /// those with negative numbers, never get a slot here.
    /// </summary>
    public List<Channel> NumberedChannels = new List<Channel>();
    public List<Channel> UnlistedChannels = new List<Channel>();
    /// <summary>
    /// Holds the channels that lost their number to a clash and were moved to a free one.
    /// </summary>
    public List<Channel> BadlyNumberedChannels = new List<Channel>();
    public List<Channel> StaticChannels = new List<Channel>();
    public List<Channel> FillerChannels = new List<Channel>();
    /// <summary>
    /// Keyed by file name. On a duplicate the first loaded channel is kept and later ones are only
    /// logged.
    /// </summary>
    public Dictionary<string, Channel> NamedChannels = new Dictionary<string, Channel>();

    public static Channel CurrentlyPlayingChannel;

    public FakeTVTuner tuner;
    /// <summary>
    /// Percent chance, compared with a draw from 0 to 99, that GetRandomChannel picks static rather
    /// than filler.
    /// </summary>
    public int staticChance = 50;

    /// <summary>
    /// Raised after ScanOneChannel adds a channel and after SortChannels finishes. The empty
    /// delegate lets it be invoked without a null check.
    /// </summary>
    public static event System.Action OnScanForChannels = delegate { };
    /// <summary>
    /// Both stopwatches are shared by every load; SortChannels resets them and logs their totals
    /// for its pass.
    /// </summary>
    public static System.Diagnostics.Stopwatch fileReadStopwatch = new System.Diagnostics.Stopwatch();
    public static System.Diagnostics.Stopwatch jsonStopwatch = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// Order matters: paths must be collected before SortChannels loads them, and SortChannels may
    /// replace the fallback loaded in between.
    /// </summary>
    public void ScanForChannels(){
        LoadChannelNames();
        LoadStaticFallback();

        SortChannels();
    }

    /// <summary>
    /// Adds one file to the existing lists without rebuilding them, for example after NewChannel
    /// saves a file.
    /// </summary>
    public void ScanOneChannel(string path, bool addToNames=true){
        
        Channel channel = LoadFromTvFile(path);

        if(channel != null){

            if(addToNames){
                channelNames.Add(channel.Name);
            }
            
            if(NamedChannels.ContainsKey(channel.Name)){
                UnityEngine.Debug.LogWarning("Duplicate Channel Name: " + channel.Name);
            }else{
                NamedChannels.Add(channel.Name, channel);
            }

            AllScannedChannels.Add(channel);
            
            // A negative number always means unlisted, whatever the file's own Unlisted flag says.
            if(channel.Number < 0){
                channel.Unlisted = true;
            }
            
            if(channel.Static)
            {
                StaticChannels.Add(channel);
            }
            
            if(channel.Filler)
            {
                FillerChannels.Add(channel);
            }

            if(channel.Unlisted){
                UnlistedChannels.Add(channel);
            }else{
                // Pads the list with nulls up to the channel's index; for example, Number 7 with 3
                // slots adds 5 nulls so that index 7 exists.
                while(NumberedChannels.Count < channel.Number + 1){
                    NumberedChannels.Add(null);
                }
                if(NumberedChannels[channel.Number] == null){
                    NumberedChannels[channel.Number] = channel;
                }else{
                    // Unlike SortChannels, the channel already in the slot keeps it. The newcomer
                    // moves to the first free number, and that number is saved to its file.
                    BadlyNumberedChannels.Add(channel);

                    int highest = GetSafeChannelNumber();
                    channel.Number = highest;
                    channel.Save(false);
                    while(NumberedChannels.Count < highest + 1){
                        NumberedChannels.Add(null);
                    }
                    NumberedChannels[highest] = channel;
                }
            }
            // Fired only when the load succeeds; a null load logs and raises nothing.
            OnScanForChannels();
        }else{
            UnityEngine.Debug.Log(name + " is null! So we don't know how to ScanOneChannel it.");
        }
    }

    /// <summary>
    /// Returns null when the file is missing or reading the JSON throws; the exception is logged,
    /// not rethrown.
    /// </summary>
    public static Channel LoadFromTvFile(string path)
    {
        Channel result = null;

        if(File.Exists(path)){

            // The stopwatches add up time across many calls and are reset only by SortChannels.
            fileReadStopwatch.Start();
            StreamReader reader = File.OpenText(path);
            var dataAsJson = reader.ReadToEnd();
            reader.Close();
            fileReadStopwatch.Stop();
            try
            {
                jsonStopwatch.Start();
                result = Serializer.DeserializeFromString<Channel>(dataAsJson);
                // Name and path come from the file's location, not from the JSON, so renaming the
                // file renames the channel.
                result.Name = Path.GetFileNameWithoutExtension(path);
                result.WindowsPath = Path.GetFullPath(path);
                result.AfterLoadFromJSON();
                
                jsonStopwatch.Stop();

                return result;
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError("LoadFromTVFile "+path+" failed with exception: " + ex.ToString());
                return result;
            }
        }else{
            return result;
        }
    }

    private void LoadStaticFallback(){
        
        // Directory.GetFiles throws if this folder does not exist, so a Static folder under
        // Settings is required here.
        string fallbackFolder = Paths.Settings + "Static";
        UnityEngine.Debug.Log("Looking for static: " + fallbackFolder);
        foreach(var file in Directory.GetFiles(fallbackFolder)){
            UnityEngine.Debug.Log("Found: " + file);
        }

        // This is null if Static.tv is missing or unreadable; the null-conditional log below
        // handles that case.
        StaticFallbackChannel = LoadFromTvFile(fallbackFolder + "/Static.tv");
        
        UnityEngine.Debug.Log("StaticFallbackChannel: " + StaticFallbackChannel?.Name);
    }

    private void LoadChannelNames(){


        // Both lists are cleared so that a rescan starts fresh and visits folders it has scanned
        // before.
        channelNames.Clear();
        pathsScanned.Clear();

        foreach (var channelFolder in Paths.ChannelFolders){
            ScanFolder(channelNames, channelFolder);
        }

        // The trailing '*' makes ScanPath search the whole settings folder tree.
        ScanFolder(channelNames, Paths.Settings+"/*");
        
    }

    //ANY SCAN
    List<string> ScanFolder(List<string> channels, string path){
        if(channels == null){
            channels = new List<string>();
        }

        // A "?/" prefix means the folder is relative to each entry in Paths.Roots. TrimStart
        // removes every leading '?' and '/' character, then each root is tried in turn.
        if (path.StartsWith("?/")){
            path = path.TrimStart("?/".ToCharArray());
            foreach (var root in Paths.Roots){
                ScanPath(channels, root + path);
            }
        }
        else{
            ScanPath(channels, path);
        }

        return channels;
    }

    /// <summary>
    /// Scans one folder for *.tv files, recursively when the spec ends in '*'. A missing folder
    /// only logs a warning.
    /// </summary>
    private void ScanPath(List<string> channels, string path){

        if(!pathsScanned.Contains(path)){
            pathsScanned.Add(path);

            bool deepScan = false;

            if(path.EndsWith("*")){
                deepScan = true;
                path = path.TrimEnd('*');
            }

            if(Directory.Exists(path)){
                if(deepScan){
                    UnityEngine.Debug.Log("Deep Scanning: " + path);
                    channels.AddRange(Directory.GetFiles(path, "*.tv", SearchOption.AllDirectories));
                }
                else{
                    UnityEngine.Debug.Log("Scanning: " + path);
                    channels.AddRange(Directory.GetFiles(path, "*.tv", SearchOption.TopDirectoryOnly));
                }
            }else{
                UnityEngine.Debug.LogWarning("Can't scan: " + path);
            }
        }
    }

    /// <summary>
    /// Rebuilds every list from channelNames in two passes. The first pass places each channel and
    /// collects clashes; the second moves each clashing channel to a free number and saves it.
    /// </summary>
    public void SortChannels(){
        System.Diagnostics.Stopwatch speedTest = new System.Diagnostics.Stopwatch();
        System.Diagnostics.Stopwatch sortTest = new System.Diagnostics.Stopwatch();
        fileReadStopwatch.Reset();
        jsonStopwatch.Reset();
        Stopwatch.Start();
        // Every list is cleared, so a channel added by ScanOneChannel since the last scan survives
        // only if its path is in channelNames.
        FillerChannels.Clear();
        StaticChannels.Clear();
        BadlyNumberedChannels.Clear();
        NumberedChannels.Clear();
        UnlistedChannels.Clear();
        AllScannedChannels.Clear();
        NamedChannels.Clear();

        List<Channel> loadedChannels = new List<Channel>();
        foreach (var path in channelNames)
        {
            speedTest.Start();
            Channel channel = LoadFromTvFile(path);
            speedTest.Stop();
            sortTest.Start();
            if(channel != null){
                AllScannedChannels.Add(channel);
                if(NamedChannels.ContainsKey(channel.Name)){
                    UnityEngine.Debug.LogWarning("Duplicate Channel Name: " + channel.Name);
                }else{
                    NamedChannels.Add(channel.Name, channel);
                }

                if(channel.Number < 0){
                    channel.Unlisted = true;
                }
                
                if(channel.Static)
                {
                    StaticChannels.Add(channel);
                }
                
                if(channel.Filler)
                {
                    FillerChannels.Add(channel);
                }

                if(channel.Unlisted){
                    UnlistedChannels.Add(channel);
                }else{
                    while(NumberedChannels.Count < channel.Number + 1){
                        NumberedChannels.Add(null);
                    }
                    if(NumberedChannels[channel.Number] == null){
                        NumberedChannels[channel.Number] = channel;
                    }else{
                        // On a clash the later channel takes the slot and the earlier occupant is
                        // queued to move. Example: A and then B are both numbered 3, so B keeps 3
                        // and A goes to BadlyNumberedChannels.
                        var occupant = NumberedChannels[channel.Number];
                        BadlyNumberedChannels.Add(occupant);

                        NumberedChannels[channel.Number] = channel;
                    }
                }
            }else{
                UnityEngine.Debug.LogWarning(path + " is null! So we don't know how to sort it.");
            }
            sortTest.Stop();
        }
        Stopwatch.Stop("Sort 1");
        UnityEngine.Debug.LogWarning("LoadFromTvFile Total: " + speedTest.ElapsedMilliseconds);
        UnityEngine.Debug.LogWarning("SortChannel Total: " + sortTest.ElapsedMilliseconds);
        UnityEngine.Debug.LogWarning("File Read Total: " + fileReadStopwatch.ElapsedMilliseconds);
        UnityEngine.Debug.LogWarning("JSON Total: " + jsonStopwatch.ElapsedMilliseconds);
        Stopwatch.Start();
        //now correct the badly numbered channels

        foreach (var badness in BadlyNumberedChannels)
        {
            // Each call finds the lowest empty slot, and the previous iteration filled one, so
            // moved channels take successive gaps. Continuing the example with slots 0 to 4 full,
            // A moves to 5 and its file is saved.
            int highest = GetSafeChannelNumber();
            
            // NumberedChannels[badness.Number] is the channel that won the slot.
            UnityEngine.Debug.LogWarning("Conflict over #" + badness.Number + " between " + NumberedChannels[badness.Number].Name + " and " + badness.Name + " so we're moving " + badness.Name + " to #" + highest);

            badness.Number = highest;
            badness.Save(false);

            while(loadedChannels.Count <= highest){
                loadedChannels.Add(null);
            }
            loadedChannels[highest] = badness;
            NumberedChannels[highest] = badness;
        }

        // Picks a random static channel as the new fallback; when there are none, the channel from
        // Static.tv stays.
        if(StaticChannels.Count > 0){
            StaticFallbackChannel = StaticChannels[UnityEngine.Random.Range(0, StaticChannels.Count)];
        }
        Stopwatch.Stop("Sort 2");
        OnScanForChannels();
    }

    /// <summary>
    /// The seed is the first four bytes of the MD5 digest of the UTF-8 text, read in the machine's
    /// byte order, so the same string always gives the same int.
    /// </summary>
    public static int Hash(string seed){
            return System.BitConverter.ToInt32(new MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(seed)), 0);
        }

    public Channel GetRandomChannel(int number)
    {
        // Seeding from the number makes the pick repeatable: the same empty number shows the same
        // static or filler channel as long as the lists stay unchanged.
        System.Random rnd = new System.Random(Hash(number.ToString()));

        // With staticChance 50, draws 0 to 49 pick static and draws 50 to 99 pick filler. With no
        // filler channels, static is always chosen.
        if(rnd.Next(100) < staticChance || FillerChannels.Count == 0)
        {
            if(StaticChannels.Count == 0)
            {
                // This can be null if Static.tv failed to load.
                return StaticFallbackChannel;
            }
            else
            {
                return StaticChannels[rnd.Next(StaticChannels.Count)];
            }
        }
        else
        {
            return FillerChannels[rnd.Next(FillerChannels.Count)];
        }

    }

    /// <summary>
    /// Writes one line per playable channel: a zero-padded number, ". " and the name, for example
    /// "007. News". ImportNumberedListFile reads this format back, and empty slots are skipped.
    /// </summary>
    public void ExportNumberedListFile(){

        var stringBuilder = new StringBuilder();
        foreach (var channel in NumberedChannels)
        {
            AppendChannelInfo(stringBuilder, channel);
        }

        string path = FileBrowser.SaveFilePanel("Save Numbered Channel List", Paths.Settings, "channels", "txt");
        // The file panel returns an empty string when it is cancelled.
        if(path == ""){
            return;
        }
        File.WriteAllText(path, stringBuilder.ToString());
    }

    /// <summary>
    /// Writes bare names in slot order. ImportListFile numbers channels by line index, so empty
    /// slots and unplayable channels drop out; channels at 0 and 5 come back as 0 and 1.
    /// </summary>
    public void ExportListFile(){

        var stringBuilder = new StringBuilder();
        foreach (var channel in NumberedChannels)
        {
            if(channel != null && channel.Playable){
                stringBuilder.AppendLine(channel.Name);
            }
        }

        string path = FileBrowser.SaveFilePanel("Save Channel List", Paths.Settings, "channels", "txt");
        if(path == ""){
            return;
        }
        File.WriteAllText(path, stringBuilder.ToString());
    }

    public void ExportSizes(){
        StartCoroutine(ExportSizesCOR());
    }

    /// <summary>
    /// The file is chosen before any work starts, and the coroutine yields one frame after each
    /// playable channel.
    /// </summary>
    IEnumerator ExportSizesCOR(){

        var stringBuilder = new StringBuilder();
        string savePath = FileBrowser.SaveFilePanel("Save Channel List", Paths.Settings, "channel sizes", "csv");
        if(savePath == ""){
            yield break;
        }
        foreach (var channel in NumberedChannels)
        {
            if(channel != null && channel.Playable){
                long size = channel.GetTotalSizeBytes();
                // Uses decimal gigabytes. Under 1 GB the fraction is written, so 400,000,000 bytes
                // becomes 0.4; otherwise whole GB are truncated, so 2,500,000,000 bytes becomes 2.
                long GB = 1000000000;
                long wholeGB = size / GB;
                
                if(wholeGB == 0){
                    float fractionalGB = (float)size / GB;
                    string s = channel.Number + ", \"" + channel.Name + "\", " + fractionalGB;
                    stringBuilder.AppendLine(s);
                    UnityEngine.Debug.Log(s);
                }else{
                    string s = channel.Number + ", \"" + channel.Name + "\", " + wholeGB;
                    stringBuilder.AppendLine(s);
                    UnityEngine.Debug.Log(s);
                }

                yield return null;
            }
        }

        File.WriteAllText(savePath, stringBuilder.ToString());
    }

    /// <summary>
    /// Null or unplayable channels add nothing, and unlisted ones get "??? " in place of a number.
    /// </summary>
    private void AppendChannelInfo(StringBuilder stringBuilder, Channel channel){

        UnityEngine.Debug.Log(channel);

        if(channel != null && channel.Playable){
            if(channel.Unlisted){
                stringBuilder.Append("??? ");
            }else{
                stringBuilder.Append(channel.Number.ToString("000"));
                stringBuilder.Append(". ");
            }
            stringBuilder.Append(channel.Name);
            stringBuilder.Append("\n");
        }
    }

    /// <summary>
    /// Each line must contain ". ": the text before it must parse as an int, and the text after it
    /// is the channel name. A duplicate name makes Dictionary.Add throw.
    /// </summary>
    public void ImportNumberedListFile(){       
        var paths = FileBrowser.OpenFilePanel("Save Channel List", "", "txt", false);
        if(paths.Length == 0){
            return;
        }
        var lines = File.ReadAllLines(paths[0]);
        var dict = new Dictionary<string, int>();
        foreach (var line in lines)
        {
            var split = line.Split(new string[]{ ". " }, 2, System.StringSplitOptions.None);
            dict.Add(split[1].Trim(), System.Convert.ToInt32(split[0]));
        }
        // Only Number and the saved file change here; NumberedChannels is not rebuilt, and
        // channels absent from the list keep their numbers.
        foreach (var channel in AllScannedChannels)
        {
            if(dict.ContainsKey(channel.Name)){
                UnityEngine.Debug.Log("Setting " + channel.Name + " number to " + dict[channel.Name]);

                channel.Number = dict[channel.Name];
                channel.Save(false);
            }else{
                UnityEngine.Debug.Log(channel.Name + "doesn't have an entry in this list");
            }
        }
        
    }

    public void ImportListFile(){
        StartCoroutine(ImportListFileCOR());
    }

    /// <summary>
    /// The line index becomes the channel number, so the first line is channel 0. Duplicate trimmed
    /// lines, blank ones included, make Dictionary.Add throw.
    /// </summary>
    IEnumerator ImportListFileCOR(){
        var paths = FileBrowser.OpenFilePanel("Import Channel List", "", "txt", false);
        if(paths.Length == 0){
            yield break;
        }
        var lines = File.ReadAllLines(paths[0]);
        var dict = new Dictionary<string, int>();

        for (int i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            dict.Add(line.Trim(), i);
        }

        // Playable channels missing from the list get numbers counting up from 4500.
        int fallbackNumber = 4500;

        foreach (var channel in AllScannedChannels)
        {
            if(dict.ContainsKey(channel.Name)){
                int number = dict[channel.Name];
                
                if(channel.Number != number){
                    UnityEngine.Debug.Log("Setting " + channel.Name + " number to " + number);

                    // Appearing in the list also clears Unlisted.
                    channel.Unlisted = false;
                    channel.Number = number;
                    channel.Save(false);
                }else{
                    UnityEngine.Debug.Log(channel.Name + " is already " + number);
                }

            }else if(channel.Playable){
                UnityEngine.Debug.LogWarning(channel.Name + " doesn't have an entry in this list. We're unlisting it, for now.");
                
                // The channel is saved once as listed with the new number, then again as unlisted,
                // so the file ends unlisted but keeps the number. Unplayable channels missing from
                // the list are left alone.
                channel.Unlisted = false;
                channel.Number = fallbackNumber++;
                channel.Save(false);
                
                channel.Unlisted = true;
                channel.Save(false);
            }
            // Handles one channel per frame.
            yield return new WaitForEndOfFrame();
        }
        
    }

    /// <summary>
    /// Returns the lowest index at or above min whose slot is null, growing the list so that index
    /// always exists. For example, [A,B,null,C] gives 2, [A,B] appends a null and gives 2, and min
    /// 5 on 3 slots pads to 6 slots and gives 5. The slot stays null, so repeated calls return the
    /// same number until the caller fills it.
    /// </summary>
    public int GetSafeChannelNumber(int min=0){
        if(min < 0){
            min = 0;
        }

        int max = min;
        while(NumberedChannels.Count <= min){
            NumberedChannels.Add(null);
        }
        for (; max < NumberedChannels.Count && NumberedChannels[max] != null; max++)
        {
            
        }
        if(max == NumberedChannels.Count){
            NumberedChannels.Add(null);
        }
        UnityEngine.Debug.Log("Safe Number " + max);
        return max;
    }

    /// <summary>
    /// Tries Paths.ChannelFolders in order and returns the first usable folder, or an empty string
    /// if none qualifies.
    /// </summary>
    public string GetDefaultChannelsFolder(){
        
        foreach (var folder in Paths.ChannelFolders)
        {
            string attempt = TryDefaultChannelsFolder(folder);
            if(attempt != null){
                return attempt;
            }
        }

        return "";
    }

    string TryDefaultChannelsFolder(string folder){
        bool deepScan = false;

            if(folder.EndsWith("*")){
                folder = folder.TrimEnd('*');
                deepScan = true;
            }

        // A full path only needs to exist. Relative folders are tried under each root and need at
        // least one .tv file there.
        if(Paths.IsFullPath(folder)){
            if(Directory.Exists(folder)){
                return folder;
            }else{
                return null;
            }
        }else{
            if(folder.StartsWith("?/")){
                folder = folder.TrimStart("?/".ToCharArray());
            }
            foreach (var root in Paths.Roots)
            {
                var path = root + folder;
                if(Directory.Exists(path)){
                    string[] channels;
                    if(deepScan){
                        channels = Directory.GetFiles(path, "*.tv", SearchOption.AllDirectories);
                    }else{
                        channels = Directory.GetFiles(path, "*.tv", SearchOption.TopDirectoryOnly);
                    }

                    if(channels.Length > 0){
                        return path;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Requires both the tuner and its current channel to be set. Static or unlisted channels use
    /// the default folder; others use the folder of their own file.
    /// </summary>
    public string GetChannelsFolder(){
        UnityEngine.Debug.Log(tuner);
        if(tuner.currentChannel.Static || tuner.currentChannel.Unlisted){
            return GetDefaultChannelsFolder();
        }else{
            return Path.GetDirectoryName(tuner.currentChannel.WindowsPath);
        }
    }

    /// <summary>
    /// Creates a channel at the path chosen in a save panel, saves it, registers it in the lists
    /// and tunes to it.
    /// </summary>
    public void NewChannel(){

        var folder = GetChannelsFolder();

        var windowsPath = FileBrowser.SaveFilePanel("New Channel", folder, "New Channel", "tv");
        var name = Path.GetFileNameWithoutExtension(windowsPath);

        // A cancelled panel gives an empty path and so an empty name, and nothing is created.
        if(string.IsNullOrWhiteSpace(name)){
            return;
        }

        Channel channel = new Channel();
        channel.Name = name;
        // The slot stays null until ScanOneChannel below reloads the saved file and places it
        // there without a clash.
        channel.Number = GetSafeChannelNumber();
        channel.WindowsPath = windowsPath;
        channel.TimeCreated = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        Channel oldChannel = tuner.currentChannel;

        if(oldChannel != null){
            channel.ScrambleCodeLevel = oldChannel.ScrambleCodeLevel;
            // The new channel starts unlisted only when the channel being watched is unlisted and
            // not static.
            channel.Unlisted = oldChannel.Unlisted && !oldChannel.Static;
            channel.LastPath = oldChannel.LastPath;
        }

        UnityEngine.Debug.Log("Creating Channel " + channel.Number.ToString("00")+ " "+channel.Name);
        
        channel.Save(true);

        if(!channelNames.Contains(name)){
            channelNames.Add(name);
        }

        UnityEngine.Debug.Log("Attempting ScanOneChannel");

        ScanOneChannel(windowsPath);

        UnityEngine.Debug.Log("New Channel Number: " + channel.Number);

        tuner.SwitchChannel(channel.Number);
    }

    private void GroupScrambledChannels(int minimumNumber){
        StartCoroutine(GroupScrambledChannelsCOR(minimumNumber));
    }

    /// <summary>
    /// Gives scrambled channels consecutive numbers from minimumNumber, in AllScannedChannels order
    /// and one channel per frame. NumberedChannels is not updated.
    /// </summary>
    IEnumerator GroupScrambledChannelsCOR(int minimumNumber){
        int number = minimumNumber;
        for (int i = 0; i < AllScannedChannels.Count; i++)
        {
            var item = AllScannedChannels[i];
            UnityEngine.Debug.Log("Channel " + item.Number + " " + item.Name );
            if(item.Scrambled){
                UnityEngine.Debug.Log("New Number " + number);
                item.Number = number;
                item.Save(false);
                number++;
            }
            yield return new WaitForEndOfFrame();
        }

    }

    /// <summary>
    /// Runs TempFixPathType on every playlist entry and resaves every scanned channel, whether it
    /// changed or not.
    /// </summary>
    public void SmartUpdateAll(){
        UnityEngine.Debug.Log("Updating old channels!");
        foreach (var channel in AllScannedChannels)
        {
            
            foreach (var playlistEntry in channel.playlist)
            {
                playlistEntry.TempFixPathType();
            }

            channel.Save(false);
        }
    }

    public void DeepTestImport(){
        StartCoroutine(DeepTestImportCOR());
    }

    /// <summary>
    /// Compares a text file with the loaded channel names by exact line match. Lines with no
    /// channel log a warning, and playable channels with no line log an error; each line and each
    /// name takes one frame.
    /// </summary>
    IEnumerator DeepTestImportCOR(){
        string[] hugeTextFilePath = FileBrowser.OpenFilePanel("Open file", "", "*.*", false);
        if(hugeTextFilePath.Length == 0){
            yield break;
        }

        List<string> lines = new List<string>();
        lines.AddRange(File.ReadAllLines(hugeTextFilePath[0]));

        UnityEngine.Debug.Log("Lines: " + lines.Count);

        // This shadows the field of the same name and holds names, not paths.
        List<string> channelNames = new List<string>();
        channelNames.AddRange(NamedChannels.Keys);

        UnityEngine.Debug.Log("Names: " + channelNames.Count);

        foreach (var line in lines)
        {
            if(!channelNames.Contains(line)){
                UnityEngine.Debug.LogWarning("Line has no corresponding channel: " + line);
            }
            yield return null;
        }

        foreach (var name in channelNames)
        {
            if(!lines.Contains(name) && NamedChannels[name].Playable){
                UnityEngine.Debug.LogError("Name has no corresponding line: " + name);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Frees each channel's slot, then marks it unlisted, saves it and adds it to UnlistedChannels;
    /// its Number is kept.
    /// </summary>
    public void UnlistChannels(List<Channel> channels){

        
        UnNumberChannels(channels);

        foreach (var channel in channels)
        {            
            if(channel != null){
                UnityEngine.Debug.Log("Unlisting: " + channel.Name);
                channel.Unlisted = true;
                channel.Save(false);
                UnlistedChannels.Add(channel);
            }
        }
    }

    /// <summary>
    /// Only unlisted, non-null channels move, each taking the lowest free number at or above
    /// minNumber in list order. Example: with minNumber 10, slot 10 taken and 11 free, the first
    /// channel gets 11.
    /// </summary>
    public void ListChannels(List<Channel> channels, int minNumber=0){
        foreach (var channel in channels)
        {
            if(channel != null && channel.Unlisted){
                UnityEngine.Debug.Log("Listing: " + channel.Name);
                channel.Unlisted = false;
                UnlistedChannels.Remove(channel);
                channel.Number = GetSafeChannelNumber(minNumber);
                NumberedChannels[channel.Number] = channel;
                channel.Save(false);
            }
        }
    }

    

    /// <summary>
    /// Clears a slot only if it holds this exact channel, so a stale Number never erases another
    /// channel; the channel's Number field is left unchanged.
    /// </summary>
    void UnNumberChannels(List<Channel> channels){
        foreach (var channel in channels)
        {            
            if(channel != null && channel.Number >= 0 && channel.Number < NumberedChannels.Count && NumberedChannels[channel.Number] == channel){
                UnityEngine.Debug.Log("Unnumbered: " + name);
                NumberedChannels[channel.Number] = null;
            }
        }
    }

    /// <summary>
    /// Once their slots are freed, each channel takes the lowest free number at or above minNumber
    /// in list order, filling gaps without moving other channels.
    /// </summary>
    public void ReorderBySeeding(List<Channel> channels, int minNumber){
        UnityEngine.Debug.Log("ReorderBySeeding");

        UnNumberChannels(channels);

        foreach (var channel in channels)
        {            
            channel.Number = GetSafeChannelNumber(minNumber);
            NumberedChannels[channel.Number] = channel;
            channel.Save(false);
        }


    }

    /// <summary>
    /// Places the channels at consecutive numbers from minNumber and moves the channels in the way
    /// to the numbers just after them, so nothing beyond that range moves.
    /// </summary>
    public void ReorderByPushing(List<Channel> channels, int minNumber){
        UnityEngine.Debug.Log("ReorderByPushing");

        UnNumberChannels(channels);

        int maxNumber = minNumber - 1;

        // Finds the n-th free slot from minNumber, where n is channels.Count; free slots are not
        // filled yet, so each call starts past the last. Example: minNumber 5, three channels,
        // slot 5 holds A, 6 is free, 7 holds B, and 8 and 9 are free; the free slots 6, 8 and 9
        // give maxNumber 9.
        for (int i = 0; i < channels.Count; i++)
        {
            maxNumber = GetSafeChannelNumber(maxNumber + 1);
            UnityEngine.Debug.Log("MaxNumber: " + maxNumber);
        }

        List<Channel> displacees = new List<Channel>();
        // The range from minNumber to maxNumber holds exactly channels.Count free slots plus the
        // displaced channels, so the two groups refill it exactly. In the example, A and B are
        // displaced.
        for (int i = minNumber; i <= maxNumber; i++)
        {
            if(NumberedChannels[i] != null){
                displacees.Add(NumberedChannels[i]);
                UnityEngine.Debug.Log("Displaced: " + NumberedChannels[i].Name);
            }
        }

        UnNumberChannels(displacees);

        int leaderNumber = minNumber;
        // A null entry still uses up a number and leaves that slot empty. In the example, the
        // channels take 5, 6 and 7.
        for (int i = 0; i < channels.Count; i++)
        {
            if(channels[i] != null){
                UnityEngine.Debug.Log("Assigned Number: " + leaderNumber + " to " + channels[i].Name);
                channels[i].Number = leaderNumber;
                NumberedChannels[leaderNumber] = channels[i];
                channels[i].Save(false);
            }
            leaderNumber++;
        }

        // Displaced channels follow in their old order, so in the example A gets 8 and B gets 9.
        for (int i = 0; i < displacees.Count; i++)
        {
            UnityEngine.Debug.Log("Assigned Number: " + leaderNumber + " to displaced " + displacees[i].Name);
            displacees[i].Number = leaderNumber;
            NumberedChannels[leaderNumber] = displacees[i];
            displacees[i].Save(false);
            leaderNumber++;
        }
    }
}
