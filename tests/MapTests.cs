/*
 * Loads the main menu and then map_1 through text commands, and checks objects on the map by their
 * path. The checks cover the mission arrow and GPS, the camera views, mud spray from the wheels,
 * the reset zone, the tuning props, a trigger lamp and the nickname tag. Each Fact runs after
 * GameTest's reset, so this class adds only the two scene loads.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Runs once for each Fact, after the base reset, so every test starts on a freshly loaded
    /// map_1.
    /// </summary>
    public MapTests() => Run("load MainMenu", "load map_1");

    /// <summary>
    /// Spray i pairs with the wheel collider of the same index, as the mud test expects: entering
    /// Collider0 and Collider1 turns on Spray0 and Spray1 only.
    /// </summary>
    static ParticleSystem Spray(int i) => Find("MAIN/Other/Sprays/Spray" + i).GetComponent<ParticleSystem>();

    static string Sprite(string button) => Find(button + "_CamButton").GetComponent<UnityEngine.UI.Image>().sprite.name;

    [Fact]
    public void MissionArrowFollowsTheCarAndTurnsToTheEnd()
    {
        // The arrow follows the car, so after the move it sits at the car's new position.
        Run("click Arrow ArrowEnable 1", "move uaz469 10 0 10", "frame 200");
        Assert.NotNull(Find("Strelka"));
        Assert.Equal("(10.0, 0.0, 10.0)", Find("Arrow").transform.position.ToString());
        // Both angles come from the car's spot at (10, 0, 10): the Arrow's yaw is 45, and the GPS
        // needle's z is 315, which is 360 - 45, the same turn in the other sense.
        Assert.Equal(45f, Find("Arrow").transform.eulerAngles.y, 1);
        Assert.Equal(315f, Find("GPS/ArrowGPS").transform.eulerAngles.z, 1);
        Run("click Arrow ArrowEnable 0");
        Assert.Null(Find("Strelka"));
        Assert.Null(Find("GPS"));
    }

    [Fact]
    public void CameraChoiceHighlightsTheViewAndMovesTheCamera()
    {
        Run("click ChangeCameraWindow WindowEnable");
        Assert.Equal("cam_on", Sprite("UpBlizko"));
        // View 3 is LeftWheels. Choosing it closes the window, and on reopening UpBlizko is off,
        // LeftWheels is on, and the camera sits at (-2, 0.5, 1).
        Run("click ChangeCameraWindow ChangeCamera 3");
        Assert.Null(Find("ChangeCameraWindow/Window"));
        Run("click ChangeCameraWindow WindowEnable");
        Assert.Equal("cam_off", Sprite("UpBlizko"));
        Assert.Equal("cam_on", Sprite("LeftWheels"));
        Assert.Equal("(-2.0, 0.5, 1.0)", Camera.main.transform.position.ToString());
    }

    [Fact]
    public void MudSprayFromWheelsInMudWhileThrottleIsHeld()
    {
        // Only two wheel colliders touch the mud before the throttle is pressed, and Spray2 stays
        // off, so emission is decided per wheel.
        Run("enter uaz469/Dirt/Collider0 DirtPlane", "enter uaz469/Dirt/Collider1 DirtPlane", "pedal throttle on");
        Assert.True(Spray(0).enableEmission);
        Assert.True(Spray(1).enableEmission);
        Assert.False(Spray(2).enableEmission);
        Assert.Equal("(315.0, 35.0, 0.0)", Spray(0).transform.eulerAngles.ToString());
        Assert.Equal("(-1.0, 0.0, 1.5)", Spray(0).transform.position.ToString());
        Run("pedal reverse on");
        // Reverse turns the spray's yaw from 35 to 145, which is 180 - 35, while the pitch of 315
        // stays the same.
        Assert.Equal("(315.0, 145.0, 0.0)", Spray(0).transform.eulerAngles.ToString());
        Run("exit uaz469/Dirt/Collider1 DirtPlane");
        Assert.True(Spray(0).enableEmission);
        Assert.False(Spray(1).enableEmission);
        // Brake wins over throttle: spray stops while braking and comes back on release because
        // throttle is still held, and only releasing throttle ends it.
        Run("pedal brake on");
        Assert.False(Spray(0).enableEmission);
        Run("pedal brake off");
        Assert.True(Spray(0).enableEmission);
        Run("pedal throttle off");
        Assert.False(Spray(0).enableEmission);
    }

    [Fact]
    public void ResetZoneSmokesAndPutsTheCarBackAtTheStart()
    {
        // The car is placed well away at (30, -20, 5). Entering the reset zone puts it back at the
        // origin and turns on its exhaust smoke.
        Run("move uaz469 30 -20 5", "enter ResetZone uaz469/body/Collider");
        Assert.Equal("(0.0, 0.0, 0.0)", Find("uaz469").transform.position.ToString());
        Assert.True(Find("uaz469/body/Others/Smoke/Exhaust0").GetComponent<ParticleSystem>().enableEmission);
    }

    [Fact]
    public void PortableFuelShownAndFuelled()
    {
        // No command runs before this check, so the state it reads comes from loading the map.
        Assert.True(Find("ForTuning/PortableFuelBank").GetComponent<FuelBankPortable>().fuel);
    }

    [Fact]
    public void ColourGivesTheModelsTheNewMaterial()
    {
        Assert.Equal("red", Find("ChangeColor/Model").GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void TriggerShowsTheRendererOnlyWhileInside()
    {
        Renderer lamp = Find("TriggerLamp").GetComponent<Renderer>();
        Assert.False(lamp.enabled);
        // The lamp's renderer follows the car's collider entering and leaving the trigger, and
        // starts disabled.
        Run("enter TriggerLamp uaz469/body/Collider");
        Assert.True(lamp.enabled);
        Run("exit TriggerLamp uaz469/body/Collider");
        Assert.False(lamp.enabled);
    }

    [Fact]
    public void NickRemovedOutsideMultiplayer()
    {
        // With no room joined, the local car has no Nick child; MultiplayerTests checks a remote
        // car that keeps one.
        Assert.Null(Find("uaz469/body/Nick"));
    }
}
