/*
 * Drives the game through its test harness and checks rule outcomes: score and money per drive
 * mode, padding of an old save, refusal of a save with a disallowed type, object pool reuse, the
 * connection check against a local HTTP server, and the simple car controller's response to input.
 * Each test sets shared static state such as SaveLoad.data and reads results back through
 * ScoreManager, the save data or UI labels.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Each row gives a mode, its distance per coin and its seconds per coin. Distance money is
    /// tripled, so in mode 0 a distance of 1.0 gives (int)(1.0 / 0.25 * 3) = 12.
    /// </summary>
    [Theory]
    [InlineData(0, 0.25f, 3f)]
    [InlineData(1, 0.12f, 1.2f)]
    [InlineData(2, 0.5f, 5f)]
    public void EachModePaysDistanceAndHighSpeedTimeAtItsOwnRateDoubledByTheMultiplier(int mode, float distanceStep, float durationStep)
    {
        Drive(mode);
        Do("press gasInput", "wait 20", "tap SetPause");
        // A positive Duration shows that high-speed time was counted, so the duration check below
        // cannot pass only because both values are zero.
        Assert.True(ScoreManager.Duration > 0f);
        int distanceMoney = (int)(ScoreManager.Distance / distanceStep * 3);
        int durationMoney = (int)(ScoreManager.Duration / durationStep);
        Assert.Equal(distanceMoney, ScoreManager.DistanceMoney);
        Assert.Equal(durationMoney, ScoreManager.DurationMoney);
        // The total score does not depend on the mode. It is 30 points per unit of distance plus
        // 10 per second, each part truncated before adding.
        Assert.Equal((int)(ScoreManager.Distance * 30) + (int)(ScoreManager.Duration * 10), ScoreManager.TotalScore);

        // The flag is set after the values were read, and the money then doubles, so the money is
        // computed on each read.
        SaveLoad.data.multiPlier2X = true;
        Assert.Equal(2 * distanceMoney, ScoreManager.DistanceMoney);
        Assert.Equal(2 * durationMoney, ScoreManager.DurationMoney);
    }

    [Fact]
    public void AnOldSaveIsPaddedToTheMenusBusesAndHorns()
    {
        // Builds an older save with two buses unlocked, one bus upgrade, and null klaksonUnlocked
        // and shdUnlocked lists, then writes it to disk.
        SaveLoad.data = new GameData { coin = 42 };
        SaveLoad.data.unlocked.AddRange(new[] { true, true });
        SaveLoad.data.busStats.Add(new BusUpgrade { spd = 2 });
        SaveLoad.data.klaksonUnlocked = null;
        SaveLoad.data.shdUnlocked = null;
        SaveLoad.Save();

        // After restart, the coin count and the kept bus stat show in the labels. The lists are
        // padded to five buses and five shdUnlocked entries, and to ten klaksonUnlocked entries
        // where only the first is true.
        Restart();
        Assert.Equal("42", Text("coinLabel"));
        Assert.Equal(new[] { true, true, false, false, false }, SaveLoad.data.unlocked);
        Assert.Equal(5, SaveLoad.data.busStats.Count);
        Assert.Equal("90", Text("spdLabel"));
        Assert.Equal(new[] { false, false, false, false, false }, SaveLoad.data.shdUnlocked);
        Assert.Equal(10, SaveLoad.data.klaksonUnlocked.Count);
        Assert.True(SaveLoad.data.klaksonUnlocked[0]);
        Assert.DoesNotContain(true, SaveLoad.data.klaksonUnlocked.GetRange(1, 9));
    }

    [Fact]
    public void ASaveHoldingATypeTheBinderDoesNotAllowIsRefused()
    {
        using (var file = File.Create(Path.Combine(folder, SaveLoad.filename)))
        {
            // Writes a List<string>, a type the loader's binder refuses, so Load must throw
            // instead of returning data.
            new BinaryFormatter().Serialize(file, new List<string> { "coin" });
        }
        Assert.Throws<SerializationException>(() => SaveLoad.Load());
    }

    [Fact]
    public void ThePoolReusesARecycledCopyAndDestroysWhatItDidNotMake()
    {
        var prefab = new GameObject("prefab");
        // The prefab is inactive, so an active spawn shows that the pool activates its copies.
        prefab.SetActive(false);
        var first = prefab.transform.Spawn(new Vector3(1f, 0f, 0f));
        Assert.True(first.gameObject.activeSelf);
        Assert.NotSame(prefab.transform, first);
        first.Recycle();
        Assert.False(first.gameObject.activeSelf);
        // A spawn after recycling returns the same instance, moved to the new position. A spawn
        // made while that copy is out must be a fresh one.
        var again = prefab.transform.Spawn(new Vector3(2f, 0f, 0f));
        Assert.Same(first, again);
        Assert.Equal(2f, again.position.x);
        Assert.NotSame(again, prefab.transform.Spawn(Vector3.zero));

        // An object that was not spawned is destroyed on Recycle. Unity's null check reports it
        // gone only after an engine step.
        var plain = new GameObject("plain");
        plain.transform.Recycle();
        EngineLoop.Step();
        Assert.True(plain == null);
    }

    [Fact]
    public void TheConnectionCheckReturnsAPageServedHereAndNothingForAnErrorOrNoServer()
    {
        // Port 0 makes the system pick a free port. The port is read and released so HttpListener
        // can bind it.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string page = "http://localhost:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(page);
        listener.Start();
        var gate = new System.Threading.ManualResetEventSlim();
        var serve = Task.Run(() =>
        {
            // Serves exactly three requests: the page, the error path, and the late component's
            // request. The third is held at the gate for up to five seconds.
            for (int i = 0; i < 3; i++)
            {
                var context = listener.GetContext();
                if (i == 2) gate.Wait(5000);
                // Only the root path gets 200. The error path gets 500 with the same body, so an
                // empty result shows the body is dropped on an error status.
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/" ? 200 : 500;
                var body = Encoding.UTF8.GetBytes("<html>here</html>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });

        var check = Get<CheckInternetConnection>("CheckInternetConnection");
        Assert.Equal("<html>here</html>", check.GetHtmlFromUri(page));
        Assert.Equal(string.Empty, check.GetHtmlFromUri(page + "error"));

        // Start asks on a thread of its own: frames go on while the page is held back, then it shows.
        var late = new GameObject("late").AddComponent<CheckInternetConnection>();
        late.address = page;
        late.debug = late.gameObject.AddComponent<UnityEngine.UI.Text>();
        Do("wait 0.1");
        gate.Set();
        // Advances frames while polling, for up to five seconds, until the text is filled.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Do("wait 0.02"); return late.debug.text != string.Empty; }, 5000));
        Assert.Equal("<html>here</html>", late.debug.text);
        serve.Wait();
        listener.Close();
        // With the listener closed no server answers, and the check gives an empty string.
        Assert.Equal(string.Empty, check.GetHtmlFromUri(page));
    }

    [Fact]
    public void SimpleCarControllerTurnsTheMotorWheelsByVerticalInputAndPushesSidewaysByHorizontal()
    {
        var car = new GameObject("car");
        car.transform.position = new Vector3(10f, 0f, 5f);
        var controller = car.AddComponent<SimpleCarController>();
        controller.rigid = car.AddComponent<Rigidbody>();
        controller.COM = new GameObject("COM").transform;
        controller.COM.parent = car.transform;
        controller.COM.localPosition = new Vector3(0f, -0.5f, 0.3f);
        controller.maxMotorTorque = 400f;
        var steering = new AxleInfo { leftWheel = car.AddComponent<WheelCollider>(), rightWheel = car.AddComponent<WheelCollider>(), steering = true };
        var motor = new AxleInfo { leftWheel = car.AddComponent<WheelCollider>(), rightWheel = car.AddComponent<WheelCollider>(), motor = true };
        controller.axleInfos = new List<AxleInfo> { steering, motor };
        // With 400 maximum torque, Vertical -0.5 gives -200 on the motor wheels, and the steering
        // wheels get no torque. Horizontal 1 shows as a force of 1 on x, not as a steer angle.
        Input.SetAxis("Vertical", -0.5f);
        Input.SetAxis("Horizontal", 1f);
        try
        {
            Do("wait 0.02");
        }
        finally
        {
            Input.SetAxis("Vertical", 0f);
            Input.SetAxis("Horizontal", 0f);
        }
        Assert.Equal(-200f, motor.rightWheel.motorTorque);
        Assert.Equal(0f, steering.leftWheel.motorTorque);
        Assert.Equal(0f, steering.rightWheel.steerAngle);
        Assert.Equal(1f, controller.rigid.force.x);
        Assert.Equal(new Vector3(0f, -0.5f, 0.3f), controller.rigid.centerOfMass);
    }
}
