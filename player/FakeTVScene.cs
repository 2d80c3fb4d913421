/*
 * Builds the FakeTV scene in code. Each root object is created inactive, components are added to
 * its children, and their fields are wired to one another before the roots are woken together at
 * the end. Unity defers Awake and OnEnable on an inactive object, so every reference set here is
 * in place before any component runs. The static prefabs holder is set first by Build and shared
 * by the helpers that make row, button and field prefabs. It is never activated here, so those
 * prefabs stay asleep. Make, Add, Page and Text are the building blocks the larger helpers reuse.
 */
using System.Collections.Generic;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The scene "FakeTV" that Unity would load, built in code: every component the main scene holds,
// with the fields the scene sets. Prefabs are kept under an inactive holder, so their clones wake.
public static class FakeTVScene
{
    public const string Name = "FakeTV";

    /// <summary>
    /// Holder for every prefab. Build assigns it before any helper that parents under it, and
    /// ButtonPrefab would throw on a null holder, so the prefab helpers rely on Build setting it
    /// first.
    /// </summary>
    static Transform prefabs;

    public static void Build()
    {
        prefabs = Inactive("Prefabs").transform;

        // Managers: settings and paths before the channels, scramble codes before the tuner plays.
        GameObject managers = Inactive("Managers");
        // Each manager sits on its own child named after its type; for example,
        // Add<Paths>(managers) makes a child called Paths. Nothing here wakes until Managers is
        // activated at the end.
        Add<SettingsPath>(managers);
        Add<Paths>(managers);
        Add<Settings>(managers);
        Add<FakeTVSettings>(managers);
        Add<Theme>(managers);
        ScrambleCodes scrambleCodes = Add<ScrambleCodes>(managers);
        BuildScript build = Add<BuildScript>(managers);
        // The build number fields are set before BuildScript wakes.
        build.majorVersion = 1;
        build.minorVersion = 0;
        build.buildNotes = "FakeTV on the console player.";
        Add<SwitchCamera>(managers);
        FakeTVTuner tuner = Add<FakeTVTuner>(managers);
        // The tuner's screens list must already exist when the component is added, since an entry
        // is appended straight away. The screen renderer is a child named Screen under Managers.
        tuner.screens.Add(Add<MeshRenderer>(managers, "Screen"));
        Channels channels = Add<Channels>(managers);
        tuner.channels = channels;
        ChannelSwitch channelSwitch = Add<ChannelSwitch>(managers);
        Add<Exporter>(managers);
        // The scanner's player is made with the Transform overload of Add under the inactive
        // holder, so the scanner gets a sleeping template rather than a live player.
        Add<MetaDataScanner>(managers).prefab = Add<ScannerPlayer>(prefabs, "ScannerPlayer");
        Add<Screenshots>(managers);
        FakeTVInterface fakeTVInterface = Add<FakeTVInterface>(managers);
        Add<Fullscreen>(managers);
        Add<MousePointer>(managers).fakeTVInterface = fakeTVInterface;
        Add<DebugInputs>(managers);
        Add<SaveStatus>(managers);
        Add<InputSimulatorTest>(managers);
        // Tags is made with Make rather than Add so its own object can be switched off before the
        // component is added. It then stays asleep when Managers wakes, and only wakes after the
        // overlay.
        GameObject tags = Make("Tags", managers.transform);
        tags.SetActive(false);
        Tags tagsManager = tags.AddComponent<Tags>();

        // The 3D room: its screen, the overlay and GUI cameras, and the room's camera.
        GameObject room = Inactive("Room");
        // Make assigns the tag, and Unity throws if a tag is not defined in the project's tag
        // list, so OverlayCamera and GuiCamera must exist there.
        Make("OverlayCamera", room.transform, "OverlayCamera").AddComponent<Camera>().gameObject.AddComponent<GuiCam>();
        Make("GuiCamera", room.transform, "GuiCamera").AddComponent<Camera>().gameObject.AddComponent<GuiCam>();
        // Add takes no tag, so the room camera is untagged; SimpleSmoothMouseLook goes on the
        // camera's own object.
        Add<Camera>(room, "RoomCamera").gameObject.AddComponent<SimpleSmoothMouseLook>();
        FakeTVWorld world = Add<FakeTVWorld>(room, "World");
        // World.Screens, like the tuner's screens, must already be a list; its renderer is a child
        // of the World object.
        world.Screens.Add(Add<MeshRenderer>(world.gameObject, "RoomScreen"));

        // The overlay: channel name and number, volume, metrics.
        GameObject overlay = Inactive("Overlay");
        OverlayInterface overlayInterface = overlay.AddComponent<OverlayInterface>();
        overlayInterface.channelName = Text(overlay, "ChannelName");
        overlayInterface.displayVolume = Text(overlay, "Volume");
        // The mute label is created already reading MUTE, while the other labels start empty.
        overlayInterface.displayMute = Text(overlay, "Mute", "MUTE");
        // The input line, the channel switch and the overlay reference one another in a loop: the
        // line reports to the switch, the switch to the overlay, and the overlay holds the line.
        InputLine inputLine = Add<InputLine>(overlay, "InputLine");
        inputLine.text = Text(inputLine.gameObject, "Number");
        inputLine.channelSwitch = channelSwitch;
        channelSwitch.overlay = overlayInterface;
        overlayInterface.numbersLine = inputLine;
        overlayInterface.currentScreen = tuner.mainScreen;
        Metrics metrics = Add<Metrics>(overlay, "Metrics");
        // The chained assignment gives Metrics and the overlay the same MetricsText label.
        metrics.OutputText = overlayInterface.channelMetrics = Text(overlay, "MetricsText");
        // Eight metric templates, each on its own child of the prefab holder named after its type.
        metrics.Prefabs = new List<BaseMetric> {
            Add<BaseMetric>(prefabs, "BaseMetric"), Add<ChannelNameMetric>(prefabs, "ChannelNameMetric"),
            Add<ClockMetric>(prefabs, "ClockMetric"), Add<ErrorMetric>(prefabs, "ErrorMetric"),
            Add<FPSMetric>(prefabs, "FPSMetric"), Add<LengthMetric>(prefabs, "LengthMetric"),
            Add<PathMetric>(prefabs, "PathMetric"), Add<SizeOnDiskMetric>(prefabs, "SizeOnDiskMetric") };
        overlayInterface.metrics = metrics;
        // Overscan gets a RectTransform, which Unity puts in place of its plain Transform, before
        // OverscanGUI is added.
        GameObject overscan = Make("Overscan", overlay.transform);
        overscan.AddComponent<RectTransform>();
        overscan.AddComponent<OverscanGUI>();

        // The menus and their pages; the pages wake when first shown.
        GameObject menuObject = Inactive("Menus");
        Menus menus = menuObject.AddComponent<Menus>();
        // Menus keeps the overlay's root object, not the OverlayInterface component.
        menus.overlayGUI = overlay;

        // Page gives an inactive child of Menus, so the page stays hidden when Menus wakes;
        // MainMenu goes on the page itself.
        menus.mainMenu = Page(menuObject, "MainMenu");
        MainMenu mainMenu = menus.mainMenu.AddComponent<MainMenu>();
        mainMenu.buttonPrefab = ButtonPrefab("MainMenuStripe1");
        mainMenu.buttonList = List(menus.mainMenu);
        // The Build button is a live child of the main menu, not a prefab, and carries
        // BuildNumberDisplay beside its Button.
        Button buildButton = Button(menus.mainMenu, "Build", "MainMenuStripe4");
        buildButton.gameObject.AddComponent<BuildNumberDisplay>();

        // The controls page holds ControlMapper, stored as menus.controlsEditor, and its title
        // text sits on the same page.
        menus.controlsEditor = Page(menuObject, "Controls").AddComponent<ControlMapper>();
        Text(menus.controlsEditor.gameObject, "Title", "Controls");

        menus.playlistEditor = Page(menuObject, "PlaylistEditor");
        PlaylistEditor playlistEditor = menus.playlistEditor.AddComponent<PlaylistEditor>();
        // ScrambleCodes is wired here rather than with the managers because the playlist editor it
        // needs only exists from the line above.
        scrambleCodes.tuner = tuner;
        scrambleCodes.editor = playlistEditor;
        playlistEditor.numberLabel = Text(menus.playlistEditor, "Number");
        playlistEditor.nameLabel = Text(menus.playlistEditor, "Name");
        playlistEditor.progressLabel = Text(menus.playlistEditor, "Progress");
        // The lock is kept as the label's GameObject, so it can be shown or hidden as a whole.
        playlistEditor.scrambleLock = Text(menus.playlistEditor, "Lock", "LOCKED").gameObject;
        playlistEditor.buttonPrefab = ButtonPrefab("ChannelEditorBackground");
        // The hotkey component is added to the prefab itself, so every clone of the playlist
        // editor's button carries it.
        playlistEditor.buttonPrefab.gameObject.AddComponent<RWButtonHotkey>();
        playlistEditor.buttonList = List(menus.playlistEditor);
        playlistEditor.scrambleCodesButtonPrefab = ScrambleCodesButtonPrefab();
        // The delete confirmation is an ordinary active child of the playlist page, with one
        // themed Confirm Delete button.
        GameObject deleteBox = Make("ConfirmDelete", menus.playlistEditor.transform);
        playlistEditor.deleteBox = deleteBox.AddComponent<ConfirmDeleteBox>();
        playlistEditor.deleteBox.deleteButton = Button(deleteBox, "Confirm Delete", "ChannelEditorError");
        ClickyPlaylistEditor entries = Add<ClickyPlaylistEditor>(menus.playlistEditor, "Entries");
        playlistEditor.clickyPlaylistEditor = entries;
        // Playlist rows are a prefab whose Button calls SelectEntry on the row component. The
        // Image that Row added becomes the row's Background.
        ClickyPlaylistEditorEntry entryRow = Row<ClickyPlaylistEditorEntry>("PlaylistRow", "SelectEntry");
        entryRow.NameText = Text(entryRow.gameObject, "Name");
        entryRow.LengthText = Text(entryRow.gameObject, "Length");
        entryRow.Background = entryRow.GetComponent<Image>();
        entryRow.SelectionIndicator = Text(entryRow.gameObject, "Selected", ">").gameObject;
        // The playlist shows twenty rows at a time.
        SetupList(entries, entryRow, 20);

        menus.numbersEditor = Page(menuObject, "NumbersEditor");
        ChannelNumberEditor numbersEditor = menus.numbersEditor.AddComponent<ChannelNumberEditor>();
        numbersEditor.buttonPrefab = ButtonPrefab("NumbersEditorBackground");
        numbersEditor.buttonList = List(menus.numbersEditor);
        numbersEditor.channelSwitch = channelSwitch;
        // Two lists share one editor: the numbered list shows twenty rows, and the unlisted one,
        // with ShowUnlisted set, shows ten. Each GuideRow call builds a separate prefab, so the
        // two lists do not share a row template.
        numbersEditor.clickyNumberedChannelsList = Add<ClickyNumbersEditor>(menus.numbersEditor, "Numbered");
        SetupList(numbersEditor.clickyNumberedChannelsList, GuideRow("Select"), 20);
        numbersEditor.clickyUnlistedChannelsList = Add<ClickyNumbersEditor>(menus.numbersEditor, "Unlisted");
        numbersEditor.clickyUnlistedChannelsList.ShowUnlisted = true;
        SetupList(numbersEditor.clickyUnlistedChannelsList, GuideRow("Select"), 10);

        menus.prefencesEditor = Page(menuObject, "Preferences");
        PreferencesEditor preferences = menus.prefencesEditor.AddComponent<PreferencesEditor>();
        preferences.buttonPrefab = ButtonPrefab("PreferencesEditorButton");
        preferences.buttonList = List(menus.prefencesEditor);
        preferences.title = Text(menus.prefencesEditor, "Title");
        // The preference sub-pages are Pages under the preferences page, so each is inactive
        // inside an inactive page and wakes only when it is shown itself.
        preferences.TagsEditor = Page(menus.prefencesEditor, "Tags");
        TagsEditor tagsEditor = preferences.TagsEditor.AddComponent<TagsEditor>();
        // The tags editor gets the sleeping Tags component made with the managers.
        tagsEditor.tags = tagsManager;
        tagsEditor.buttonList = List(preferences.TagsEditor);
        tagsEditor.pathPrefab = TagsFieldPrefab();
        preferences.PathEditor = Page(menus.prefencesEditor, "Roots");
        PathEditor pathEditor = preferences.PathEditor.AddComponent<PathEditor>();
        pathEditor.buttonList = List(preferences.PathEditor);
        pathEditor.pathPrefab = PathFieldPrefab<PathEditorField>();
        preferences.ChannelsEditor = Page(menus.prefencesEditor, "ChannelFolders");
        ChannelPathEditor channelPathEditor = preferences.ChannelsEditor.AddComponent<ChannelPathEditor>();
        channelPathEditor.buttonList = List(preferences.ChannelsEditor);
        // The channel folder field is the common path field plus Rooted and Deep buttons added to
        // that same prefab.
        ChannelPathEditorField channelField = PathFieldPrefab<ChannelPathEditorField>();
        channelField.RootedButton = Button(channelField.gameObject, "Rooted", "PreferencesEditorButton");
        channelField.DeepButton = Button(channelField.gameObject, "Deep", "PreferencesEditorButton");
        channelPathEditor.pathPrefab = channelField;
        preferences.GraphicsEditor = Page(menus.prefencesEditor, "Graphics");
        GraphicsSettingsEditor graphics = preferences.GraphicsEditor.AddComponent<GraphicsSettingsEditor>();
        graphics.buttonList = List(preferences.GraphicsEditor);
        graphics.fieldPrefab = GraphicsFieldPrefab();
        preferences.DebugEditor = Page(menus.prefencesEditor, "Debug");
        DebugSettingsEditor debugSettings = preferences.DebugEditor.AddComponent<DebugSettingsEditor>();
        debugSettings.buttonList = List(preferences.DebugEditor);
        debugSettings.fieldPrefab = SettingsFieldPrefab();
        preferences.ScrambleCodesEditor = Page(menus.prefencesEditor, "Codes");
        ScrambleCodeEditor codesEditor = preferences.ScrambleCodesEditor.AddComponent<ScrambleCodeEditor>();
        codesEditor.buttonList = List(preferences.ScrambleCodesEditor);
        codesEditor.buttonPrefab = ButtonPrefab("PreferencesEditorButton");
        codesEditor.fieldPrefab = CodeFieldPrefab();

        menus.cheatsEditor = Page(menuObject, "Cheats");
        Text(menus.cheatsEditor, "Title", "Cheats: press scramble, then arrows, then enter");

        // The guide is a plain child, not a Page, so it wakes with Menus. Its rows call
        // PlayChannel, and ten are shown.
        GameObject guideObject = Make("Guide", menuObject.transform);
        menus.guide = guideObject.AddComponent<TVGuide>();
        SetupList(menus.guide, GuideRow("PlayChannel"), 10);

        // The on-screen log.
        GameObject console = Inactive("Console");
        DebugConsole debugConsole = console.AddComponent<DebugConsole>();
        debugConsole.TextMesh = Text(console, "Log");
        debugConsole.Background = Make("Background", console.transform).AddComponent<Image>();

        // Woken in an order that works: the console first to catch the log, then the managers, the overlay
        // (Tags looks for it), the tags, the room and the menus.
        console.SetActive(true);
        managers.SetActive(true);
        overlay.SetActive(true);
        tags.SetActive(true);
        room.SetActive(true);
        menuObject.SetActive(true);
    }

    /// <summary>
    /// Parents with worldPositionStays false, so the child keeps default local values instead of
    /// being shifted to hold a world pose. A null parent leaves the object at the scene root, and a
    /// null tag leaves it untagged.
    /// </summary>
    static GameObject Make(string name, Transform parent, string tag = null)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent, false);
        if (tag != null)
            o.tag = tag;
        return o;
    }

    /// <summary>
    /// Used for scene roots only. The object is deactivated before any component is added, so
    /// components added later wait until SetActive(true).
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    /// <summary>
    /// The child is named after the type when no name is given, so Add&lt;Theme&gt;(managers) makes
    /// a child called Theme.
    /// </summary>
    static T Add<T>(GameObject parent, string name = null) where T : Component
    {
        return Make(name ?? typeof(T).Name, parent.transform).AddComponent<T>();
    }

    /// <summary>
    /// Lets the prefab holder's Transform be passed directly; here a name is required.
    /// </summary>
    static T Add<T>(Transform parent, string name) where T : Component
    {
        return Add<T>(parent.gameObject, name);
    }

    /// <summary>
    /// The page deactivates itself, not only its parent, so it stays hidden when its parent wakes.
    /// </summary>
    static GameObject Page(GameObject menus, string name)
    {
        GameObject page = Make(name, menus.transform);
        page.SetActive(false);
        return page;
    }

    static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(parent, name);
        label.text = text;
        return label;
    }

    // A UI list; its rows go under its RectTransform.
    static ReorderableList List(GameObject parent)
    {
        // RectTransform is added before ReorderableList, replacing the plain Transform so the list
        // has UI layout.
        GameObject list = Make("List", parent.transform);
        list.AddComponent<RectTransform>();
        return list.AddComponent<ReorderableList>();
    }

    /// <summary>
    /// The object and its Label child both take the label string. For example, Button(deleteBox,
    /// "Confirm Delete", ...) makes a Confirm Delete object showing Confirm Delete, and SetColor in
    /// Button mode takes the theme colour name.
    /// </summary>
    static Button Button(GameObject parent, string label, string colorName)
    {
        GameObject o = Make(label, parent.transform);
        o.AddComponent<Image>();
        Button button = o.AddComponent<Button>();
        SetColor color = o.AddComponent<SetColor>();
        color.mode = ThemeMode.Button;
        color.ColorName = colorName;
        Text(o, "Label", label);
        return button;
    }

    static Button ButtonPrefab(string colorName)
    {
        // Each call makes a new object named ButtonPrefab under the holder, so different editors
        // never share one template.
        return Button(prefabs.gameObject, "ButtonPrefab", colorName);
    }

    // A list row: a button calling the row's method when clicked, and a selection mark.
    static T Row<T>(string name, string clickMethod) where T : Component
    {
        // Rows go under the prefab holder. The click is registered as a persistent listener by
        // method name, with the row component as its target.
        GameObject o = Make(name, prefabs);
        o.AddComponent<Image>();
        Button button = o.AddComponent<Button>();
        T row = o.AddComponent<T>();
        button.onClick.AddPersistentListener(row, clickMethod);
        return row;
    }

    // The guide's rows play their channel; the numbers editor's rows only select.
    static TVGuideEntry GuideRow(string clickMethod)
    {
        TVGuideEntry row = Row<TVGuideEntry>("GuideRow", clickMethod);
        row.Text = Text(row.gameObject, "Label");
        row.SelectionIndicator = Text(row.gameObject, "Selected", ">").gameObject;
        return row;
    }

    static void SetupList<T, D>(BaseClickyList<T, D> list, D rowPrefab, int rows) where D : BaseClickyDisplay<T>
    {
        // Rows are laid out by a VerticalLayoutGroup on a Rows child of the list, and D must be a
        // display row for the list's item type T.
        list.Prefab = rowPrefab;
        list.LayoutGroup = Add<VerticalLayoutGroup>(list.gameObject, "Rows");
        list.DisplayCount = rows;
    }

    static ScrambleCodesButton ScrambleCodesButtonPrefab()
    {
        Button button = ButtonPrefab("ChannelEditorBackground");
        ScrambleCodesButton codes = button.gameObject.AddComponent<ScrambleCodesButton>();
        codes.button = button;
        codes.background = button.image;
        // Passing true also searches inactive objects. The button object has no text of its own,
        // so this finds the Label child made by Button.
        codes.label = button.GetComponentInChildren<TextMeshProUGUI>(true);
        return codes;
    }

    static T PathFieldPrefab<T>() where T : PathEditorField
    {
        // Named after T, so the plain and channel path fields end up as separately named prefabs.
        T field = Add<T>(prefabs, typeof(T).Name);
        field.PathField = Text(field.gameObject, "Path");
        field.EditButton = Button(field.gameObject, "Edit", "PreferencesEditorButton");
        field.XButton = Button(field.gameObject, "X", "PreferencesEditorButton");
        // BigButton has no label, unlike Edit and X.
        field.BigButton = BareButton(field.gameObject);
        return field;
    }

    // A button without a label of its own, covering its row (the row's text is its label); its Image takes the clicks.
    static Button BareButton(GameObject parent)
    {
        return Add<Image>(parent, "BigButton").gameObject.AddComponent<Button>();
    }

    static TagsEditorField TagsFieldPrefab()
    {
        TagsEditorField field = Add<TagsEditorField>(prefabs, "TagsEditorField");
        field.SelectButton = Button(field.gameObject, "Select", "PreferencesEditorButton");
        // The label and SetColor of each button are cached on the field beside the button itself.
        field.SelectButtonLabel = field.SelectButton.GetComponentInChildren<TextMeshProUGUI>(true);
        field.SelectButtonColor = field.SelectButton.GetComponent<SetColor>();
        field.MainTextField = Add<TMP_InputField>(field.gameObject, "Tag");
        field.EditButton = Button(field.gameObject, "Edit", "PreferencesEditorButton");
        field.EditButtonLabel = field.EditButton.GetComponentInChildren<TextMeshProUGUI>(true);
        field.EditButtonColor = field.EditButton.GetComponent<SetColor>();
        field.BigButton = Button(field.gameObject, "Big", "PreferencesEditorButton");
        field.BigButtonLabel = field.BigButton.GetComponentInChildren<TextMeshProUGUI>(true);
        return field;
    }

    static SettingsEditorField SettingsFieldPrefab()
    {
        // Every part of the settings field starts hidden: the big label and button, Edit, X and
        // the input group. Only the field root is active.
        SettingsEditorField field = Add<SettingsEditorField>(prefabs, "SettingsEditorField");
        field.BigLabel = Text(field.gameObject, "Label");
        field.BigLabel.gameObject.SetActive(false);
        field.BigButton = Button(field.gameObject, "Big", "PreferencesEditorButton");
        field.BigButtonLabel = field.BigButton.GetComponentInChildren<TextMeshProUGUI>(true);
        field.BigButton.gameObject.SetActive(false);
        field.EditButton = Button(field.gameObject, "Edit", "PreferencesEditorButton");
        field.XButton = Button(field.gameObject, "X", "PreferencesEditorButton");
        field.EditButton.gameObject.SetActive(false);
        field.XButton.gameObject.SetActive(false);
        field.TextInputGroup = Make("Input", field.transform);
        field.TextInputLabel = Text(field.TextInputGroup, "Label");
        field.TextInput = Add<TMP_InputField>(field.TextInputGroup, "Field");
        field.TextInputGroup.SetActive(false);
        return field;
    }

    static GraphicsSettingsEditorField GraphicsFieldPrefab()
    {
        // Unlike the settings field, the Big button and the input group stay visible here; only
        // Edit and X start hidden.
        GraphicsSettingsEditorField field = Add<GraphicsSettingsEditorField>(prefabs, "GraphicsSettingsEditorField");
        field.BigButton = Button(field.gameObject, "Big", "PreferencesEditorButton");
        field.BigButtonLabel = field.BigButton.GetComponentInChildren<TextMeshProUGUI>(true);
        field.EditButton = Button(field.gameObject, "Edit", "PreferencesEditorButton");
        field.XButton = Button(field.gameObject, "X", "PreferencesEditorButton");
        field.EditButton.gameObject.SetActive(false);
        field.XButton.gameObject.SetActive(false);
        field.TextInputGroup = Make("Input", field.transform);
        field.TextInputLabel = Text(field.TextInputGroup, "Label");
        field.TextInput = Add<TMP_InputField>(field.TextInputGroup, "Field");
        return field;
    }

    static ScrambleCodeEditorField CodeFieldPrefab()
    {
        ScrambleCodeEditorField field = Add<ScrambleCodeEditorField>(prefabs, "ScrambleCodeEditorField");
        // The Image is added to the field root itself and kept as its Background.
        field.Background = field.gameObject.AddComponent<Image>();
        field.Label = Text(field.gameObject, "Label");
        field.InputField = Add<TMP_InputField>(field.gameObject, "Code");
        return field;
    }
}
