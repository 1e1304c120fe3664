/*
 * Runs scripted tutorial courses through the events of a Teach object. Each course subscribes
 * TryToShow and TryToEnd to teach.registTeachHandler. When TryToShow gets past the static
 * Teach.IsTeaching flag and checkStartHandler, it claims that flag, moves the course from the
 * register event to teach.showTeachHandler, and loads its textures. Every show event then calls
 * Show, which lets the subclass draw through ShowView. The course ends in FreeShow, reached either
 * from Show when stage reports its end or from TryToEnd when checkEndHandler agrees; FreeShow
 * releases the flag, restores time and stores completion in PlayerPrefs. The nested classes supply
 * the dialog views and the content they draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract base for one tutorial; subclasses only supply ShowView, and the base class handles the
/// start/stop lifecycle, the texture cache and the shared drawing helpers.
/// </summary>
public abstract class Course {
    private const byte COURSE_NONE = 0;
    /// <summary>
    /// Stored under the PlayerPrefs key "Course." plus the course name; a key that was never
    /// written reads as 0, so such a course counts as unfinished.
    /// </summary>
    private const byte COURSE_FINISHED = 2;

    /// <summary>
    /// Holds the dialog lines and extra texture names this course draws; it is used to load
    /// textures on start and to free them on finish.
    /// </summary>
    private CourseContent courseContent;
    /// <summary>
    /// Position of the current line in courseContent.Dialogs; it is advanced by the click handling
    /// in the dialog views and by Show.
    /// </summary>
    private int courseIndex;
    public CourseName courseName;
    
    /// <summary>
    /// Animation state passed to the drawing helpers, which read LackTime and IsBusy from it; Show
    /// reads IsEnd and IsFeel from it to decide when to finish or move on.
    /// </summary>
    public Index stage = new Index(0f, 1f);
    /// <summary>
    /// Resources folder prefix; every texture name is loaded from path plus name.
    /// </summary>
    private string path = "Prefabs/Teach/";

    /// <summary>
    /// Texture cache keyed by name; drawing code reads it with the indexer, so a name must be
    /// loaded first or the lookup throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    /// <summary>
    /// An empty style, so the full-screen click-catching buttons draw nothing.
    /// </summary>
    public static GUIStyle STYLE_NULL = new GUIStyle();
    /// <summary>
    /// When true, starting the course sets Time.timeScale to 0, and TimeDelay switches to a fixed
    /// step because Time.deltaTime is 0 while time is stopped.
    /// </summary>
    private bool pauseTime;

    protected abstract void ShowView(Teach teach);

    /// <summary>
    /// Both handlers join the same event, so each register raise asks this course whether to start
    /// and then whether to end; multicast order follows subscription order, so TryToShow runs
    /// first.
    /// </summary>
    public Course(CourseName courseName, Teach teach, CourseContent courseContent) {
        this.courseName = courseName;
        this.courseContent = courseContent;
        this.pauseTime = true;

        teach.registTeachHandler += TryToShow;
        teach.registTeachHandler += TryToEnd;

        courseIndex = 0;
    }

    /// <summary>
    /// Chains to the main constructor and then overrides pauseTime, so a false value lets game time
    /// keep running while the course shows.
    /// </summary>
    public Course(CourseName courseName, Teach teach, CourseContent courseContent, bool pauseTime) : this(courseName, teach, courseContent) {
        this.pauseTime = pauseTime;
    }

    public delegate bool CheckEndHandler(CourseName name);
    /// <summary>
    /// TryToShow calls this handler directly, so one must be attached before Teach first raises its
    /// register event.
    /// </summary>
    public delegate bool CheckStartHandler(CourseName name);
    public delegate void DefaultClickHandler(CourseName courseName);
    public delegate void GUIAdderHandler(Course course);

    public event CheckStartHandler checkStartHandler;
    public event CheckEndHandler checkEndHandler;
    public event DefaultClickHandler defaultClickHandler;
    /// <summary>
    /// Raised from Show after ShowView, so subscribers draw on top of the course view on each show
    /// event.
    /// </summary>
    public event GUIAdderHandler guiAdderHandler;

    /// <summary>
    /// Member names go through ToString into PlayerPrefs keys, so renaming a member makes earlier
    /// saved completion unreadable for it.
    /// </summary>
    public enum CourseName {
        Course1 = 0,
        Course2 = 1,
        ChangeWeapon = 2,
        SlowMode = 3,
        Skill = 4,
        Shield = 5,
        Wing = 6,
        Win = 7,

        ChoosePlane = 8,
        ChoosePlaneEnd = 9,
        ChooseWing = 10,
        UpgradeFrame = 11,
        Wing2Rank = 12,
        ChooseWingEnd = 13,
        ChallengeMode = 14,
    }

    /// <summary>
    /// With no handler attached this returns false, so TryToEnd never ends the course; FreeShow
    /// clears the handler, which also turns later checks into false.
    /// </summary>
    private bool OnCheckEndEvent() {
        if (checkEndHandler == null) {
            return false;
        }
        return checkEndHandler(courseName);
    }

    /// <summary>
    /// Always adds the girl portrait and background, then the given names; LoadTexture skips names
    /// that are already cached.
    /// </summary>
    private void LoadTextures(string[] textureNames) {
        LoadTexture("girl");
        LoadTexture("bg-1");
        foreach (string textureName in textureNames) {
            LoadTexture(textureName);
        }
    }

    /// <summary>
    /// Loads the fixed portraits and background, then the optional TextName list (null is skipped),
    /// then one texture per dialog line, named by its Text, which DrawDialog later looks up.
    /// </summary>
    private void LoadTextures(CourseContent courseContent) {
        LoadTexture("girl");
        LoadTexture("boy");
        LoadTexture("bg-1");
        if (courseContent.TextName != null) {
            foreach (string textureName in courseContent.TextName) {
                LoadTexture(textureName);
            }
        }
        foreach (DialogContent dialog in courseContent.Dialogs) {
            LoadTexture(dialog.Text);
        }
    }

    /// <summary>
    /// ContainsKey guards Add, which would throw on a duplicate key; if Resources.Load finds
    /// nothing, or the asset is not a Texture, a null entry is stored.
    /// </summary>
    private void LoadTexture(string textureName) {
        if (!textures.ContainsKey(textureName))
            textures.Add(textureName, Resources.Load(path + textureName) as Texture);
    }

    /// <summary>
    /// Removing a name that is not cached is a no-op.
    /// </summary>
    private void FreeTexture(string[] textureNames) {
        foreach (string textureName in textureNames) {
            textures.Remove(textureName);
        }
    }

    /// <summary>
    /// Drops only the per-line dialog textures; the portraits, background and TextName textures
    /// stay in this course's cache.
    /// </summary>
    private void FreeTexture(CourseContent courseContent) {
        foreach (DialogContent dialog in courseContent.Dialogs) {
            textures.Remove(dialog.Text);
        }
    }

    /// <summary>
    /// True only when the stored value equals COURSE_FINISHED; a missing key gives 0 and so false.
    /// </summary>
    public static bool IsCoursed (CourseName courseName) {
        return PlayerPrefs.GetInt("Course." + courseName.ToString()) == COURSE_FINISHED;
    }

    public static void CourseFinished(CourseName courseName) {
        PlayerPrefs.SetInt("Course." + courseName.ToString(), COURSE_FINISHED);
    }

    /// <summary>
    /// Called by the dialog views when the last line is clicked, passing this course's name to
    /// subscribers.
    /// </summary>
    public void OnDefaultClickEvent() {
        if (defaultClickHandler != null) {
            defaultClickHandler(courseName);
        }
    }

    private void OnGUIAdderEvent() {
        if (guiAdderHandler != null) {
            guiAdderHandler(this);
        }
    }

    /// <summary>
    /// Runs on every register raise until it succeeds: it stops if any course already holds
    /// Teach.IsTeaching, or if checkStartHandler declines this course.
    /// </summary>
    protected void TryToShow(object sender) {
        if (Teach.IsTeaching) {
            return;
        } else if (!checkStartHandler(courseName)) {
            return;
        } else Debug.Log("TryToShow name = " + courseName);

        // Only pauseTime decides the pause here, but FreeShow restores timeScale to 1 in every
        // case.
        if (pauseTime) Time.timeScale = 0;
        // This static flag is shared by all courses, so while it is set no other course can start.
        Teach.IsTeaching = true;

        Teach teach = sender as Teach;

        // The course swaps from the register event to the show event so it stops trying to start;
        // TryToEnd stays subscribed to keep checking for the end.
        teach.registTeachHandler -= TryToShow;
        teach.showTeachHandler += Show;

        // Textures must be cached before the first show event, because Show draws from textures
        // straight away.
        LoadTextures(courseContent);
    }

    /// <summary>
    /// Subscribed from construction, so it is asked even before the course has started; a true
    /// answer still runs FreeShow and marks the course finished.
    /// </summary>
    protected void TryToEnd(object sender) {
        if (!OnCheckEndEvent()) {
            return;
        }

        Teach teach = sender as Teach;
        teach.registTeachHandler -= TryToEnd;
        FreeShow(teach);
    }

    /// <summary>
    /// Undoes TryToShow in reverse and persists completion. When reached from Show, TryToEnd stays
    /// subscribed, but with checkEndHandler cleared it returns early on every later raise.
    /// </summary>
    private void FreeShow(Teach teach) {
        Debug.Log("FreeShow name = " + courseName);
        Time.timeScale = 1;
        Teach.IsTeaching = false;
        teach.showTeachHandler -= Show;
        CourseFinished(courseName);
        FreeTexture(courseContent);
        this.checkEndHandler = null;
    }

    /// <summary>
    /// Called once per show event: the subclass draws, extra GUI is added, and then stage decides
    /// the outcome. When stage reports IsEnd the course finishes; when it reports IsFeel, stage's
    /// direction is set back and courseIndex moves to the next line. The talker-change branch in
    /// the dialog views never increments courseIndex itself, so that move only happens here.
    /// </summary>
    private void Show(object sender) {

        Teach teach = sender as Teach;
        ShowView(teach);

        OnGUIAdderEvent();

        if (stage.IsEnd()) {
            FreeShow(teach);
        } else if (stage.IsFeel()) {
            stage.SetDirection(true);
            courseIndex++;
        }
    }

    /// <summary>
    /// While paused, each call advances animations by a fixed 0.05, so their speed depends on how
    /// often the GUI is drawn rather than on elapsed time.
    /// </summary>
    protected float TimeDelay {
        get {
            return pauseTime ? 0.05f : Time.deltaTime;
        }
    }

    /// <summary>
    /// Centres a 145x179 arrow on target, then lifts it by half of both heights and lowers it by
    /// index.LackTime()*50. Example: target at y 300 with height 100 gives a centred y of 260.5,
    /// minus 139.5, so the arrow's bottom sits at y 300, the target's top edge, when LackTime is 0.
    /// The arrow texture is only cached by GuideDialog.
    /// </summary>
    public void DrawArrow(Index index, Rect target) {
        Texture arrow = textures["jiantou"];
        Rect drawRect = Element.GetRect(145, 179, target);

        drawRect.y -= ((target.height + drawRect.height) / 2 - index.LackTime() * 50);

        index.ToMax(TimeDelay);
        // When index reports busy, its time goes back to 0, so the bob starts over.
        if (index.IsBusy())
        {
            index.time = 0;
        }

        GUI.DrawTexture(drawRect, arrow);


    }

    /// <summary>
    /// Same layout idea as DrawDialog but always uses the girl portrait and a caller-chosen text
    /// texture in a 250-high band starting at y 1030.
    /// </summary>
    public void DrawTalkBox(Index stage, string textName, bool leftGril) {
        Texture temp;
        Rect drawRect;

        float lackTime = stage.LackTime();

        temp = textures["bg-1"];
        // The background is 720 wide and 250*lackTime high, centred in the band; at lackTime 0.5
        // it is 125 high with y = 1030 + 62.5 = 1092.5.
        drawRect = Element.GetRect(720, 250 * lackTime, 0, 1030, 720, 250);
        GUI.DrawTexture(drawRect, temp);

        temp = textures["girl"];
        // The portrait slides in from x -720 to 0 as lackTime goes from 0 to 1. On the right side
        // its width is -222, so the rect extends left from x, which moves from 1440 to 720.
        if (leftGril)
			drawRect = Element.GetRect(-720 + 720 * lackTime, 808, 222, 280);
		else 
			drawRect = Element.GetRect(1440 - 720 * lackTime, 808, -222, 280);

        GUI.DrawTexture(drawRect, temp);

        // The line's text is drawn only while stage reports busy.
        if (stage.IsBusy())
        {
            temp = textures[textName];
            drawRect = Element.GetRect(670, 286, 0, 1030, 720, 250);
            GUI.DrawTexture(drawRect, temp);
        }
        // The animation is stepped after drawing, so each call shows the state from before its own
        // step.
        stage.ToChange(TimeDelay);
    }

    //对话形式
    public class Dialog : Course {
        /// <summary>
        /// Group rect that DrawDialog is drawn inside, so dialog coordinates are relative to it; it
        /// defaults to the full 720x1280 canvas.
        /// </summary>
        protected Rect dialogGroup;
        public Dialog (CourseName courseName, Teach teach, CourseContent args)
            : base(courseName, teach, args) {
            dialogGroup = new Rect(0, 0, 720, 1280);
        }

        public Dialog(CourseName courseName, Teach teach, CourseContent args, bool pauseTime)
            : base(courseName, teach, args, pauseTime) {
            dialogGroup = new Rect(0, 0, 720, 1280);
        }

        /// <summary>
        /// A custom group rect moves or clips the whole dialog without changing DrawDialog's
        /// coordinates.
        /// </summary>
        public Dialog(CourseName courseName, Teach teach, CourseContent args, bool pauseTime, Rect dialogGroup)
            : base(courseName, teach, args, pauseTime) {
            this.dialogGroup = dialogGroup;
        }

        protected override void ShowView(Teach teach) {
            //基本操作UI显示就可以
            Draw();
        }

        //会在showview里面被调用
        protected void Draw() {
            if (GUI.Button(new Rect(0, 0, 720, 1280), string.Empty, STYLE_NULL))
            {
                if (courseIndex < courseContent.Dialogs.Count - 1
                    && courseContent.Dialogs[courseIndex].Talker.Icon != courseContent.Dialogs[courseIndex + 1].Talker.Icon)
                {
                    stage.SetDirection(false);
                    return;
                } else if (courseIndex < courseContent.Dialogs.Count - 1) {
                    courseIndex++;
                }
                else
                {
                    stage.SetLastDirection(false);
                    OnDefaultClickEvent();
                    return;
                }
            }

            // Only the drawing sits inside the group; the click area above uses canvas
            // coordinates.
            GUI.BeginGroup(dialogGroup);
            DrawDialog(stage, courseContent.Dialogs[courseIndex]);
            GUI.EndGroup();
        }

        /// <summary>
        /// Draws one line in a band from y 872 to 1145. The background is 588 wide, starting at x
        /// 66, with a height of 273*lackTime centred in the band; at lackTime 0.5 that is 136.5
        /// high at y 940.25. The portrait comes from the talker's Icon texture.
        /// </summary>
        protected void DrawDialog(Index stage, DialogContent dialogContent) {
            Texture temp;
            Rect drawRect;

            float itemHeight = 273;
            float lackTime = stage.LackTime();

            GUI.BeginGroup(Element.GetRect(0, 0, 720, 1280));//0,0

            temp = textures["bg-1"];
            drawRect = Element.GetRect(588, itemHeight * lackTime, 0, 872, 720, itemHeight);
            GUI.DrawTexture(drawRect, temp);

            temp = textures[dialogContent.Talker.Icon];
            if (dialogContent.Talker.IsLeftIcon())
            {
                // A left portrait slides its x from -653 to 67 as lackTime goes from 0 to 1.
                drawRect = Element.GetRect(-653 + 720 * lackTime, 621, 234, 271);
            }
            else
            {
                // A right portrait's x runs from 1373 to 653 with width -234, so at rest it spans
                // 419 to 653.
                drawRect = Element.GetRect(1373 - 720 * lackTime, 621, -234, 271);
            }
            GUI.DrawTexture(drawRect, temp);

            if (stage.IsBusy())
            {
                temp = textures[dialogContent.Text];
                // The 527x120 text is centred in the band at x 96.5, y 948.5.
                drawRect = Element.GetRect(527, 120, 0, 872, 720, itemHeight);
                GUI.DrawTexture(drawRect, temp);
            }
            GUI.EndGroup();
            stage.ToChange(TimeDelay);
        }
    }

    //对话形式
    //引导对话教程
    public class GuideDialog : Dialog {
        public delegate void GuideButtonHandler(CourseName courseName);
        /// <summary>
        /// Raised with the course name when a guide button is clicked.
        /// </summary>
        public event GuideButtonHandler guideButtonHandler;

        /// <summary>
        /// One-shot buttons keyed by dialog index; while the current index has an entry, that
        /// button replaces the full-screen click-through.
        /// </summary>
        public Dictionary<int, GuideButton> buttons;
        /// <summary>
        /// Separate animation state for the arrow, so the arrow's bob does not disturb stage.
        /// </summary>
        private Index arrow;

        public GuideDialog(CourseName courseName, Teach teach, CourseContent courseContent)
            : base(courseName, teach, courseContent) {
            buttons = new Dictionary<int, GuideButton>();
            // DrawArrow reads this texture, and content only loads it when its TextName lists it,
            // so each constructor caches it directly.
            LoadTexture("jiantou");
            arrow = new Index(0.0f, 1.0f);
        }

        public GuideDialog(CourseName courseName, Teach teach, CourseContent courseContent, bool pauseTime)
            : base(courseName, teach, courseContent, pauseTime) {
            buttons = new Dictionary<int, GuideButton>();
            LoadTexture("jiantou");
            arrow = new Index(0.0f, 1.0f);
        }

        public GuideDialog(CourseName courseName, Teach teach, CourseContent courseContent, bool pauseTime, Rect dialogGroup)
            : base(courseName, teach, courseContent, pauseTime, dialogGroup) {
            buttons = new Dictionary<int, GuideButton>();
            LoadTexture("jiantou");
            arrow = new Index(0.0f, 1.0f);
        }

        /// <summary>
        /// With a button for the current line, only that button advances the course: its click
        /// raises guideButtonHandler, removes the entry and sends stage to its final direction.
        /// Otherwise the click handling matches Dialog.Draw. The button is drawn before the group
        /// begins, so its rect uses canvas coordinates.
        /// </summary>
        protected override void ShowView(Teach teach) {
            //主要分歧在这里

            if (buttons.ContainsKey(courseIndex)) {

                GuideButton guideButton = buttons[courseIndex];

                if (GuideButton(guideButton.buttonRect, guideButton.buttonTexture)) {
                    OnClickEvent();
                    buttons.Remove(courseIndex);
                    stage.SetLastDirection(false);
                    return;
                }
            } else {
                if (GUI.Button(new Rect(0, 0, 720, 1280), string.Empty, STYLE_NULL)) {
                    if (courseIndex < courseContent.Dialogs.Count - 1
                        && courseContent.Dialogs[courseIndex].Talker.Icon != courseContent.Dialogs[courseIndex + 1].Talker.Icon) {
                        stage.SetDirection(false);
                        return;
                    } else if (courseIndex < courseContent.Dialogs.Count - 1) {
                        courseIndex++;
                    } else {
                        stage.SetLastDirection(false);
                        OnDefaultClickEvent();
                        return;
                    }
                }
            }

            GUI.BeginGroup(dialogGroup);
            DrawDialog(stage, courseContent.Dialogs[courseIndex]);
            GUI.EndGroup();
        }

        private void OnClickEvent() {
            if (guideButtonHandler != null) {
                guideButtonHandler(courseName);
            }
        }

        /// <summary>
        /// The arrow is drawn first, so the button is drawn over it.
        /// </summary>
        private bool GuideButton(Rect rect, GUIStyle style) {
            DrawArrow(arrow, rect);
            return GUI.Button(rect, string.Empty, style);
        }
    }

    /// <summary>
    /// Canvas-space rect and style for a guide button; the style supplies the button's look.
    /// </summary>
    public class GuideButton {
        public Rect buttonRect;
        public GUIStyle buttonTexture;
        public GuideButton(Rect buttonRect, GUIStyle buttonTexture) {
            this.buttonRect = buttonRect;
            this.buttonTexture = buttonTexture;
        }
    }

    //对话形式2
    public class Course2 : Dialog {
        public Course2(CourseName courseName, Teach teach, CourseContent args)
            : base(courseName, teach, args) {
        }

        /// <summary>
        /// Its time field is advanced directly and PpTime holds the ping-pong value that places the
        /// hand.
        /// </summary>
        Index shouzhi = new Index(0.0f, 1.0f, -1f, 1f);

        /// <summary>
        /// PingPong keeps PpTime between 0 and 1, so the hand's x offset ranges from -90 to 90
        /// around its centred x of 201.5. time grows by 0.005 per call, so one full swing takes 400
        /// calls. PpTime is updated after drawing, so each call draws the previous value. Both
        /// textures come from this course's TextName list.
        /// </summary>
        protected override void ShowView(Teach teach) {
            Rect drawRect;
            Texture temp;

            temp = textures["shouzhi"];
            drawRect = Element.GetRect(317, 321, 0 + (shouzhi.PpTime - 0.5f) * 180, 0, 720, 1280);
            GUI.DrawTexture(drawRect, temp);

            shouzhi.PpTime = Mathf.PingPong(shouzhi.time, 1);
            shouzhi.time += 0.005f;
            temp = textures["zhishijiantou-1"];
            drawRect = Element.GetRect(50, 600, 83, 50);
            GUI.DrawTexture(drawRect, temp);

            temp = textures["zhishijiantou-1"];
            // A negative width makes the right arrow span x 587 to 670.
            drawRect = Element.GetRect(670, 600, -83, 50);
            GUI.DrawTexture(drawRect, temp);

            // Drawn without the dialog group, so a custom group rect does not apply here.
            DrawDialog(stage, courseContent.Dialogs[courseIndex]);

            // A click only sends stage to its final direction; courseIndex does not change here.
            if (GUI.Button(new Rect(0, 0, 720, 1280), string.Empty, STYLE_NULL)) {
                stage.SetLastDirection(false);
            }
        }
    }

    public class CourseContent {
        private string[] textName; //Required Texture 
        private List<DialogContent> dialogs; //required text
        /// <summary>
        /// TextName starts as null, which LoadTextures skips.
        /// </summary>
        public CourseContent() {
            dialogs = new List<DialogContent>();
        }

        /// <summary>
        /// Each Text is a texture name, not a displayed string. A name with no case, such as
        /// ChallengeMode, gets an empty dialog list and a null TextName.
        /// </summary>
        public static CourseContent CreateContent(CourseName courseName) {
            CourseContent content = new CourseContent();
            switch (courseName) {
                case CourseName.Course1:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course0-0"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course0-1"));
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course0-2"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course0-3"));
                    break;

                case CourseName.Course2:
                    content.TextName = new string[] { "shouzhi", "zhishijiantou-1" };
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course1-0"));
                    break;

                case CourseName.ChangeWeapon:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course2-0"));
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course2-1"));
                    break;

                case CourseName.SlowMode:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course3-0"));
                    break;

                case CourseName.Shield:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course4-0"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course4-1"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course4-4"));
                    break;

                case CourseName.Skill:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course4-2"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course4-3"));
                    break;

                case CourseName.Wing:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course5-0"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course5-1"));
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course5-2"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course5-3"));
                    break;

                case CourseName.Win:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course6-0"));
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course6-1"));
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course6-2"));
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course6-3"));
                    break;

                case CourseName.ChoosePlane:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course7-0"));
                    content.TextName = new string[] { "jiantou", "shouzhi" };
                    break;

                case CourseName.ChoosePlaneEnd:
                    content.Dialogs.Add(new DialogContent(Talker.boy, "Course7-1"));
                    break;

                case CourseName.ChooseWing:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course8-1"));
                    content.TextName = new string[] { "kuang" };
                    break;

                case CourseName.UpgradeFrame:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course9-0"));
                    content.TextName = new string[] { "kuang" };
                    break;

                case CourseName.Wing2Rank:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course9-1"));
                    content.TextName = new string[] { "kuang" };
                    break;

                case CourseName.ChooseWingEnd:
                    content.Dialogs.Add(new DialogContent(Talker.girl, "Course8-1"));
                    break;
            }
            return content;
        }

        public List<DialogContent> Dialogs {
            get { return dialogs; }
            set { dialogs = value; }
        }

        public string[] TextName {
            get { return textName; }
            set { textName = value; }
        }
    }

    /// <summary>
    /// One dialog line: the speaker and the name of the texture that shows the line.
    /// </summary>
    public class DialogContent {
        private Talker talker;
        private string text;

        public DialogContent(Talker talker, string text) {
            this.talker = talker;
            this.text = text;
        }

        public Talker Talker {
            get { return talker; }
            set { talker = value; }
        }

        public string Text {
            get { return text; }
            set { text = value; }
        }
    }

    /// <summary>
    /// The icon string is both the portrait texture key and what the dialog views compare to detect
    /// a change of speaker.
    /// </summary>
    public class Talker {
        private string icon;
        private IconPlace place;

        public enum IconPlace {
            LeftTop = 0,
            LeftBottom = 1,
            RightTop = 2,
            RightBottom = 3
        }

        /// <summary>
        /// Shared, mutable instances, so setting Icon or Place on one changes every line that uses
        /// it.
        /// </summary>
        public static Talker girl = new Talker("girl", IconPlace.LeftTop);
        public static Talker boy = new Talker("boy", IconPlace.RightBottom);

        public Talker(string icon, IconPlace place) {
            this.icon = icon;
            this.place = place;
        }

        public string Icon {
            get { return icon; }
            set { icon = value; }
        }

        public IconPlace Place {
            get { return place; }
            set { place = value; }
        }

        /// <summary>
        /// Left placements slide in from the left in DrawDialog; all others come in from the right.
        /// </summary>
        public bool IsLeftIcon() { 
            return place == IconPlace.LeftTop || place == IconPlace.LeftBottom;
        }

        public bool IsTopIcon() {
            return place == IconPlace.LeftTop || place == IconPlace.RightTop;
        }
    }


}
