/*
 * Tests single scene components on fresh objects, moving time forward with Engine.Run and reading
 * Engine.Printed. It covers sound sources taken in turn, a cloud moving between two heights, a
 * colour blink, a timed self-destroy and drags read as swipes or clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SceneComponentTests
{
    [Fact]
    public void SoundLoadsTheClipByNumberAndTakesTurnsOfSources()
    {
        var go = Engine.Fresh("sound");
        // Kept inactive so GSound starts only after its five sources exist.
        go.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            var fx = new GameObject("soundFx" + i);
            fx.transform.SetParent(go.transform);
            fx.AddComponent<AudioSource>();
        }
        var sound = go.AddComponent<GSound>();
        go.SetActive(true);
        // Six plays on five sources: the sixth goes back to the first source, and every play loads
        // Sound/6.
        for (int i = 0; i < 6; i++) sound.Play(eSOUND._6_BUILD);
        Assert.Equal(6, Engine.Printed.FindAll(l => l == "Sound: Sound/6").Count);
        Assert.Equal("Sound/6", go.transform.GetChild(0).GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void CloudBobsBetweenItsOriginAndOneStepAway()
    {
        Random.InitState(3);
        var go = Engine.Fresh("cloud");
        go.transform.localPosition = new Vector3(0, 10, 0);
        var cloud = go.AddComponent<GCloud>();
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 120; i++)
        {
            Engine.Run(0.05f);
            seen.Add(go.transform.localPosition.y);
        }
        // Sorting by y times movement puts 10 first whatever the sign of movement; exactly two
        // heights must be seen.
        Assert.Equal(new[] { 10f, 10f + cloud.movement }, System.Linq.Enumerable.OrderBy(seen, y => y * cloud.movement));
    }

    [Fact]
    public void BlinkTurnsRedThenWhiteAfterATenth()
    {
        var go = Engine.Fresh("blink");
        var sprite = go.AddComponent<SpriteRenderer>();
        var blink = go.AddComponent<GBlink>();
        Engine.Run(0.05f);
        blink.Blink();
        Assert.True(sprite.color != Color.white);
        Engine.Run(0.2f);
        Assert.True(sprite.color == Color.white);
    }

    [Fact]
    public void DestroySelfRemovesTheObjectAfterItsDelay()
    {
        var go = Engine.Fresh("effect");
        go.AddComponent<GDestroySelf>().delay = 1f;
        // At 0.8 seconds the object still exists; by 1.2 seconds Unity's null check reports it
        // destroyed.
        Engine.Run(0.8f);
        Assert.True(go != null);
        Engine.Run(0.4f);
        Assert.True(go == null);
    }

    class Swipe : GDrag
    {
        public string last;
        public override void OnSwipe(eTYPE e) { last = e.ToString(); }
        public override void OnClick() { last = "click"; }
    }

    [Fact]
    public void DragIsASwipeOrAClick()
    {
        var swipe = Engine.Fresh("drag").AddComponent<Swipe>();
        void Drag(float fromY, float toY, float seconds)
        {
            swipe.OnBeginDrag(new PointerEventData { position = new Vector2(0, fromY) });
            Engine.Run(seconds);
            swipe.OnEndDrag(new PointerEventData { position = new Vector2(0, toY) });
        }
        // A 100 unit drag in 0.2 seconds is a swipe in its direction, while 10 units or 1.5
        // seconds count as a click.
        Drag(0, 100, 0.2f);
        Assert.Equal("UP", swipe.last);
        Drag(100, 0, 0.2f);
        Assert.Equal("DOWN", swipe.last);
        Drag(0, 10, 0.2f);
        Assert.Equal("click", swipe.last);
        Drag(0, 100, 1.5f);
        Assert.Equal("click", swipe.last);
    }
}
