/*
 * Runs the example's Level through its typed commands under xUnit, checking the status line, the
 * goat's public fields and the sound lines printed to standard output. xUnit makes a new class
 * instance for each test, so every test starts from a fresh free-play Level and an empty
 * StringWriter. A test that needs a mission replaces level, which clears the shared scene again
 * and hands the shared instances to the new objects.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GoatTests {
	private Level level = new Level(0, 0);
	private readonly StringWriter output = new StringWriter();

	public GoatTests() {
		// Field initialisers run before this body, so whatever the first Level printed while being
		// built went to the previous writer and never reaches output.
		Console.SetOut(output);
	}

	// Runs the example's commands, separated by ';', and returns the last line it prints.
	string Do(string commands) {
		string line = null;
		foreach (string command in commands.Split(';')) {
			line = level.Command(command);
		}
		return line;
	}

	/// <summary>
	/// The name must belong to an object with a Rigidbody; for an unknown name Thing makes a bare
	/// object whose rigidbody is null.
	/// </summary>
	Vector3 Velocity(string name) {
		return level.Thing(name).rigidbody.velocity;
	}

	[Fact]
	public void StartHidesShadowAndShowsCoinsOnlyInMissions() {
		Assert.Same(level.goat, GoatController.SharedController());
		Assert.False(level.goat.shadow.activeSelf);
		Assert.Equal(1f, level.goat.PlayAnimation(10));
		Assert.Contains("coins=hidden ", level.Status());
		level = new Level(4, 1);
		Assert.Same(level.goat, GoatController.SharedController());
		Assert.Contains("coins=0/5 ", level.Status());
	}

	[Fact]
	public void RunTurnsAndMovesForwardAndFallsWithoutGround() {
		string line = Do("run 90 4");
		Assert.Contains("state=kGoatStateRunning ", line);
		Assert.Contains("clip=run ", line);
		Assert.Contains("sound: goatMoveSound", output.ToString());
		Do("wait 1");
		Assert.Equal(90f, level.goat.transform.eulerAngles.y, 2);
		// At yaw 90 the engine's TransformDirection turns forward (0, 0, 1) into (1, 0, 0), which
		// is why the speed is checked in x.
		Assert.Equal(6f, level.goat.rigidbody.velocity.x, 1);
		Assert.Equal(0f, level.goat.rigidbody.velocity.y);
		Do("goto 10 10 10;wait 0.02");
		Assert.Equal(-20f, level.goat.rigidbody.velocity.y);
	}

	[Fact]
	public void WalkMovesForward() {
		string line = Do("walk 0 2;wait 0.02");
		Assert.Contains("state=kGoatStateWalking ", line);
		Assert.Contains("vel=(0.00, 0.00, 3.00) ", line);
		Assert.Contains("clip=walk ", line);
	}

	[Fact]
	public void BecomeIdleStopsTheMoveSoundButNotDeath() {
		string line = Do("run 0 4;idle");
		Assert.Contains("state=kGoatStateIdle ", line);
		Assert.Contains("clip=idle ", line);
		Assert.Contains("sound stopped: goatMoveSound", output.ToString());
		Assert.Contains("state=kGoatStateDeath ", Do("explode;wait 1.5;land;idle"));
	}

	[Fact]
	public void AttackEndsInTheLoopClipOfTheStateThen() {
		// Every clip was added with length 1, so the attack clip still shows after 45 frames and
		// gives way to the walk loop at 50.
		Assert.Contains("clip=attack ", Do("run 0 4;attack;walk 0 2"));
		Assert.Contains("clip=attack ", Do("wait 0.9"));
		Assert.Contains("clip=walk ", Do("wait 0.1"));
	}

	[Fact]
	public void BreathFireShowsTheFireForTheClipThenIdles() {
		string line = Do("run 0 4;fire");
		Assert.Contains("shown=fireBreath ", line);
		Assert.Contains("sound: breathFireSound", output.ToString());
		// A full second, the length every clip was given, passes before the effect is checked as
		// hidden.
		line = Do("wait 1");
		Assert.Contains("shown= ", line);
		Assert.Contains("state=kGoatStateIdle ", line);
	}

	[Fact]
	public void JumpRisesThenFallsUntilTheTerrain() {
		Do("jump;wait 0.6");
		Assert.Equal(GoatController.GoatState.kGoatStateJumpingUp, level.goat.State);
		Assert.True(level.goat.rigidbody.velocity.y > 0f);
		string line = Do("wait 0.1");
		Assert.Contains("state=kGoatStateJumpingDown ", line);
		Assert.Contains("clip=jumpDown ", line);
		float falling = level.goat.rigidbody.velocity.y;
		Do("wait 0.1");
		Assert.True(level.goat.rigidbody.velocity.y < falling);
		Assert.Contains("state=kGoatStateIdle ", Do("land"));
	}

	[Fact]
	public void ExplodePushesNearObjectsAwayAndEndsInDeath() {
		Assert.Contains("clip=explode ", Do("explode;wait 0.9"));
		Assert.Equal(0f, Velocity("Crate").magnitude);
		Assert.True(level.goat.rigidbody.velocity.y > 0f);
		Do("wait 0.1");
		// From the goat's start, the crate lies along +x and the man along +z, matching the signs
		// of the pushes asserted here.
		Assert.True(Velocity("Crate").x > 0f);
		Assert.True(Velocity("Man").z > 0f);
		Assert.Contains("state=kGoatStateExplodingDown ", Do("wait 0.5"));
		Assert.Contains("state=kGoatStateDeath ", Do("land"));
	}

	[Fact]
	public void HitScoresByNameWithEffectsBloodAndTime() {
		Do("hit Crate;hit Tree");
		// UpdateScore writes the running total and then the last item's name, so 11 is the sum
		// over both hits.
		Assert.Equal("11 Tree", level.game.scoreLabel.text);
		Assert.Contains("crateSound", output.ToString());
		Assert.Contains("shown=leaves ", level.Status());
		Assert.Contains("shown=blood(Clone) ", Do("wait 4;hit Man"));
		// 130 is the starting 120 plus one bonusTime of 10; nothing else in GameController changes
		// timeLeft.
		Assert.Contains("time=130 ", Do("hit Shroom"));
		Assert.Contains("score=26 ", Do("hit Zzz"));
	}

	[Theory]
	[InlineData("Barrel1", "1 Barrel")]
	[InlineData("Cart1", "2 Cart")]
	[InlineData("woman1", "15 woman")]
	public void HitTakesTheFirstMatchingName(string name, string label) {
		Do("hit " + name);
		Assert.Equal(label, level.game.scoreLabel.text);
	}

	[Fact]
	public void TheTwentiethKillingPlaysTheMilestone() {
		for (int i = 0; i < 19; i++) {
			Do("hit Man");
		}
		Assert.DoesNotContain("animals20Sound", output.ToString());
		Do("hit Man");
		Assert.Contains("sound: animals20Sound", output.ToString());
	}

	[Fact]
	public void MissionGoalsEndTheMissionWithFireworks() {
		level = new Level(4, 1);
		// Mission 4 in environment 1 counts goals out of 5, and each of these four hits counts
		// one.
		Assert.Contains("coins=4/5 ", Do("hit Man1;hit woman;hit hana;hit Man2"));
		Assert.Contains("coins=5/5 ", Do("hit Man3"));
		Assert.Equal("Mission complete", level.game.resultLabel.text);
		Assert.True(level.goat.fireworks.activeSelf);
		level = new Level(2, 3);
		Assert.Contains("coins=1/2 ", Do("hit Barrel6"));
	}

	[Fact]
	public void AMissionGoalCountsOnceAndTheCountStopsAtTheTotal() {
		level = new Level(4, 1);
		Assert.Contains("coins=1/5 ", Do("hit Man1;hit Man1"));
		Assert.Contains("coins=5/5 ", Do("hit Man2;hit Man3;hit Man4;hit Man5;wait 4;hit Man6"));
		Assert.False(level.goat.fireworks.activeSelf);
	}

	[Fact]
	public void TheGoatStaysInsideTheMap() {
		Assert.Contains("pos=(496.00, 0.00, 1.20) ", Do("goto 600 0 -5;wait 0.02"));
		Assert.Contains("pos=(2.60, 0.00, 491.00) ", Do("goto -1 0 900;wait 0.02"));
	}

	[Fact]
	public void APalletLiftsTheGoatToFiveAndAHalfAndStops() {
		// The goat starts just above the pallet's top at 0.5; after 10 frames at the pallet's 0.1
		// a frame it stands at 0.6 + 1.0 = 1.6.
		Do("goto 30 0.6 50;wait 0.2");
		Assert.Equal(1.6f, level.goat.transform.position.y, 1);
		Assert.True(level.pallet.transform.position.y > 1f);
		Do("wait 1");
		float top = level.pallet.transform.position.y;
		Do("wait 0.5");
		// The goat ends at exactly 5.5, and the pallet has not moved in the last half second.
		Assert.Equal(5.5f, level.goat.transform.position.y);
		Assert.Equal(top, level.pallet.transform.position.y);
	}

	[Fact]
	public void SandDeckAndWaterSetTheCapsuleCentre() {
		// The goat is moved between the three surface boxes: water at (150, 0, 50), deck at (100,
		// 0, 100) and sand at (100, 0, 50).
		Assert.Contains("centre=2.30 ", Do("walk 0 1;goto 150 0 50;wait 0.02"));
		Assert.Contains("centre=1.50 ", Do("goto 100 0 100;wait 0.02"));
		Assert.Contains("centre=2.30 ", Do("goto 150 0 50;wait 0.02"));
		Assert.Contains("centre=1.50 ", Do("goto 100 0 50;wait 0.02"));
	}

	[Fact]
	public void ARagdollStillMovesButKeepsItsClipAndIsNotPulledDown() {
		string line = Do("run 0 4;idle;ragdoll;run 10 4;goto 10 10 10;wait 0.02");
		Assert.Contains("state=kGoatStateRunning ", line);
		Assert.Contains("clip=idle ", line);
		// EndsWith checks that the last thing printed is the move sound started by the second run.
		Assert.EndsWith("sound: goatMoveSound" + Environment.NewLine, output.ToString());
		Assert.Equal(0f, level.goat.rigidbody.velocity.y);
	}

	[Theory]
	[InlineData(-50f, 10f, 15f)]
	[InlineData(50f, 10f, -15f)]
	[InlineData(10f, 10f, 0f)]
	public void ADeadGoatDriftsByTheSignsOfItsMove(float x, float y, float z) {
		// The values are whole numbers, so the string holds no decimal separator for Command's
		// invariant parse to misread.
		Do("ragdoll;run " + x + " " + y + ";wait 0.02");
		Assert.Equal(z, level.goat.rigidbody.velocity.z);
	}

	[Theory]
	[InlineData("jump", "attack")]
	[InlineData("explode;wait 1.5;land", "jump")]
	[InlineData("fire", "fire")]
	public void RefusedCommandsChangeNothing(string before, string refused) {
		// The refused command must give the same status line as the one before it and print
		// nothing new.
		string line = Do(before);
		string heard = output.ToString();
		Assert.Equal(line, Do(refused));
		Assert.Equal(heard, output.ToString());
	}
}
