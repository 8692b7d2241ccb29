/*
 * Tests for the framework under the game: a UI state manager that navigates forward and back, a
 * loading helper that weights its progress, singleton components, delayed callbacks, restartable
 * coroutine tasks and a coroutine-driven state machine. Every test except the state-machine one
 * calls GameTest.Boot first, which resets the statics, and then moves time by hand with
 * EngineLoop.Step and EngineLoop.Run. Each wait is therefore counted in simulated frames of
 * GameTest.Frame (1/30 s), not in wall time. The state-machine test pumps the machine's MainLoop
 * enumerator with MoveNext itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using brinenor.scene;
using jalriNor.FSM;
using jalriNor.UI;
using jalriNor.Unity;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// UI state whose transition hooks are all empty methods, so it adds no delay; the navigation
    /// test uses it for screens that should not block Next or Last.
    /// </summary>
    class InstantState : AbsNormalUIState
    {
        string key;
        public InstantState(string key) { this.key = key; }
        public override string Key() { return key; }
        public override void Prepare() { }
        public override void PushIn(IUIState state, params object[] messages) { }
        public override void PushOut(IUIState state, params object[] messages) { }
        public override void PopIn(IUIState state, params object[] messages) { }
        public override void PopOut(IUIState state, params object[] messages) { }
    }

    /// <summary>
    /// Coroutine UI state whose PushIn and PopIn each wait 0.5 s of game time while PushOut and
    /// PopOut take one frame; the navigation test relies on that half second to catch the manager
    /// mid-transition.
    /// </summary>
    class SlowState : AbsCoroutineUIState
    {
        /// <summary>
        /// The key goes to the base constructor, and Key() reads it back from the inherited key
        /// field, since this class declares none.
        /// </summary>
        public SlowState(string key) : base(key) { }
        public override string Key() { return key; }
        public override void Prepare() { }
        public override IEnumerator PushIn(IUIState state, params object[] messages) { yield return new WaitForSeconds(0.5f); }
        public override IEnumerator PushOut(IUIState state, params object[] messages) { yield return null; }
        public override IEnumerator PopIn(IUIState state, params object[] messages) { yield return new WaitForSeconds(0.5f); }
        public override IEnumerator PopOut(IUIState state, params object[] messages) { yield return null; }
    }

    /// <summary>
    /// Registers the three states under the keys the test navigates by; "nowhere" is deliberately
    /// left out so the refusal of an unknown key can be checked.
    /// </summary>
    class Screens : AbsUIManager<Screens>
    {
        public override void Init()
        {
            uiStates = new Dictionary<string, IUIState>
            {
                { "title", new InstantState("title") },
                { "shop", new SlowState("shop") },
                { "item", new InstantState("item") },
            };
        }
    }

    [Fact]
    public void NavigationGoesBackWhereItCameFromAndRefusesWhileBusyLockedOrUnknown()
    {
        GameTest.Boot();
        Screens screens = Screens.Instance;
        Assert.True(screens.Next("title"));
        Assert.True(screens.Next("shop"));
        Assert.Equal("shop", screens.CurrentStateKey);
        // One frame after Next("shop") the shop's 0.5 s PushIn has only just begun.
        EngineLoop.Step(GameTest.Frame);
        Assert.False(screens.Next("item"));          // the shop is still coming in
        // One second is longer than the shop's 0.5 s PushIn, so the next Next is accepted.
        EngineLoop.Run(1f);
        Assert.True(screens.Next("item"));
        Assert.False(screens.Next("nowhere"));
        // Last pops back to the shop, whose PopIn again takes 0.5 s, so the test runs another
        // second before the second Last can reach the title.
        screens.Last();
        Assert.Equal("shop", screens.CurrentStateKey);
        EngineLoop.Run(1f);
        screens.Last();
        Assert.Equal("title", screens.CurrentStateKey);
        // With the manager locked, the test expects both Next and Last with a key to leave the
        // title current.
        screens.IsLocked = true;
        Assert.False(screens.Next("item"));
        screens.Last("shop");
        Assert.Equal("title", screens.CurrentStateKey);
    }

    /// <summary>
    /// An empty subclass: every process, weighting and progress member comes from
    /// BaseLoadingHelper.
    /// </summary>
    class Loader : BaseLoadingHelper<Loader> { }

    [Fact]
    public void LoadingProgressIsWeightedByProcess()
    {
        GameTest.Boot();
        Loader loader = Loader.Instance;
        bool called = false;
        // Three processes of different kinds. The asserted 0.2 and 0.4 fit a total weight of five:
        // one for the delegate, one for the two-frame coroutine and three for the resource load.
        loader.AddProcess(() => called = true);
        loader.AddProcess(TwoFrames());
        loader.AddProcess(new brinenor.scene.ResourcesLoadProcess(3, "Prefabs/Crate", new Vector3(1, 2, 3)));
        var seen = new List<float>();
        // Sample wraps PreLoad so that Progress is recorded after every step of the load, not only
        // at its end.
        loader.StartCoroutine(Sample(loader.PreLoad(), loader, seen));
        EngineLoop.Run(1f);
        Assert.True(called);
        Assert.Contains(0.2f, seen);                 // the delegate done: 1 of 5
        Assert.Contains(0.4f, seen);                 // the coroutine done: 2 of 5
        Assert.Equal(1f, loader.Progress);
        // Progress must never go down between two samples.
        for (int i = 1; i < seen.Count; i++)
            Assert.True(seen[i] >= seen[i - 1]);
        // Unity names an instantiated copy after its prefab with "(Clone)" added; the position is
        // the Vector3 handed to the load process.
        Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("Crate(Clone)").transform.position);
    }

    static IEnumerator TwoFrames()
    {
        yield return null;
        yield return null;
    }

    static IEnumerator Sample(IEnumerator load, Loader loader, List<float> seen)
    {
        // Steps the inner enumerator by hand so a sample can be taken between its steps.
        while (load.MoveNext())
        {
            // Rounding to three places lets a sum such as 0.2000001 still match
            // Assert.Contains(0.2f).
            seen.Add((float)Math.Round(loader.Progress, 3));
            // Passing the inner yield value on makes the outer coroutine wait exactly as the inner
            // one asked, for example one frame for a null.
            yield return load.Current;
        }
    }

    /// <summary>
    /// Plain is a per-scene singleton and Kept a global one; both take every member from their base
    /// classes.
    /// </summary>
    class Plain : SingletonScript<Plain> { }
    class Kept : GlobalSingleton<Kept> { }

    [Fact]
    public void SingletonDuplicateRemovesItselfAndGlobalOneSurvivesSceneLoad()
    {
        GameTest.Boot();
        // The live instance is one a scene placed, under a name of its own.
        Plain first = new GameObject("first").AddComponent<Plain>();
        // A second Plain on another object; after one frame the test expects that duplicate
        // component to be gone while the first stays the instance.
        GameObject other = new GameObject("other");
        other.AddComponent<Plain>();
        EngineLoop.Step(GameTest.Frame);
        Assert.Null(other.GetComponent<Plain>());
        Assert.Same(first, Plain.Instance);

        // Kept is only ever reached through Instance, so whichever object holds it comes from that
        // getter.
        Kept kept = Kept.Instance;
        // The level load finishes over the following frames, hence the two steps before the
        // checks.
        Application.LoadLevel("Transit");
        EngineLoop.Step(GameTest.Frame);
        EngineLoop.Step(GameTest.Frame);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see, so the scene-placed Plain must have gone with the old scene.
        Assert.True(first == null);
        Assert.True(kept != null);
        Assert.Same(kept, Kept.Instance);
    }

    [Fact]
    public void HandlerDelaysWaitForGameTimeOrRealTime()
    {
        GameTest.Boot();
        bool game = false, real = false;
        // With timeScale at 0 game time stands still; the test expects ExecDelay to follow game
        // time and ExecRealTimeDelay to follow real time.
        Time.timeScale = 0f;
        Handler.Instance.ExecDelay(1f, () => game = true);
        Handler.Instance.ExecRealTimeDelay(1f, () => real = true);
        // 1.5 s is past the 1 s delay in real time but not in game time.
        EngineLoop.Run(1.5f);
        Assert.True(real);
        Assert.False(game);
        Time.timeScale = 1f;
        // Game time runs again, and another 1.5 s carries it past the 1 s delay.
        EngineLoop.Run(1.5f);
        Assert.True(game);
    }

    /// <summary>
    /// Records Time.frameCount at each of four steps; two entries with the same frame would mean
    /// two runners were driving the one enumerator.
    /// </summary>
    static IEnumerator Steps(List<int> frames)
    {
        for (int i = 0; i < 4; i++)
        {
            frames.Add(Time.frameCount);
            yield return null;
        }
    }

    [Fact]
    public void CoroutineTaskStoppedAndStartedAgainGoesOnOnceAndReportsTheStopThenTheEnd()
    {
        GameTest.Boot();
        var frames = new List<int>();
        var ends = new List<bool>();
        // The wrapper returns a task whose onFinish hands over a bool; the expected list shows
        // true for a manual stop and false for a natural end.
        jalriNor.Async.CoroutineTask task = Handler.Instance.StartCoroutineWrapper(Steps(frames));
        task.onFinish += manual => ends.Add(manual);
        EngineLoop.Step(GameTest.Frame);
        EngineLoop.Step(GameTest.Frame);
        // Stopped after two frames and started again in the same frame, the task resumes the same
        // enumerator: four entries in all, each on its own frame.
        task.Stop();
        task.Start();
        EngineLoop.Run(1f);
        Assert.Equal(4, frames.Count);
        Assert.Equal(frames.Count, new HashSet<int>(frames).Count);
        Assert.Equal(new[] { true, false }, ends);
    }

    enum Move { Idle, Walk, Hit }

    /// <summary>
    /// Logs every hook with its own enum value. Enter yields one frame, while Exit, Pause and
    /// Continue finish at once, and that difference sets the order of the log entries.
    /// </summary>
    class Step : CrFSMState<List<string>, Move>
    {
        public Step(List<string> log, Move move, CrFSMMachine<List<string>, Move> machine) : base(log, move, machine) { }
        protected override IEnumerator Enter() { target.Add("enter " + enumValue); yield return null; }
        protected override IEnumerator Exit() { target.Add("exit " + enumValue); yield break; }
        protected override IEnumerator Pause() { target.Add("pause " + enumValue); yield break; }
        protected override IEnumerator Continue() { target.Add("continue " + enumValue); yield break; }
        public override void Update() { target.Add("update " + enumValue); }
    }

    [Fact]
    public void StateMachineChangesAndResumesAfterAnInterrupt()
    {
        var log = new List<string>();
        var machine = new CrFSMMachine<List<string>, Move>(log);
        foreach (Move move in Enum.GetValues(typeof(Move)))
            machine.AddState(new Step(log, move, machine));
        // The machine runs only when its MainLoop is stepped, so the test drives it with MoveNext
        // and needs no engine boot.
        IEnumerator loop = machine.MainLoop();
        machine.ChangeState(Move.Idle);
        // Three steps give Idle time to enter and update before the change.
        for (int i = 0; i < 3; i++) loop.MoveNext();
        machine.ChangeState(Move.Walk);
        for (int i = 0; i < 3; i++) loop.MoveNext();
        Assert.Equal(Move.Walk, machine.CurrentEnum);
        Assert.Equal(Move.Idle, machine.LastEnum);
        // Clearing the log leaves only what the interrupt does.
        log.Clear();
        // The expected log shows Hit pausing Walk, entering and exiting, and then Walk continuing
        // and updating again, with CurrentEnum still Walk.
        machine.InterruptState(Move.Hit);
        for (int i = 0; i < 3; i++) loop.MoveNext();
        Assert.Equal(new[] { "pause Walk", "enter Hit", "exit Hit", "continue Walk", "update Walk" }, log.GetRange(0, 5));
        Assert.Equal(Move.Walk, machine.CurrentEnum);
    }
}
