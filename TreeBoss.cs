/*
 * Runs a boss that stays idle until the player's kill count reaches enemy_count, then shows the
 * boss health bar and alternates between simmering and attacking. Start collects every
 * TreeTentacle on an Enemy-tagged object and targets the player. While simmering it waits a random
 * interval, then plays one of numberOfAttacks attack animations, and attack 3 also raises a
 * tentacle. Attacking lasts until no attack animation is playing, which resets the timer. Every
 * third Flash forces attack2.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TreeBoss : AIFollow
{	
	protected float last_attack_time;
	protected float attack_time = 2.0f;
	protected float attack_variance = 2.0f;
	protected int attack_number;
	protected int num_times_hit;
	
	protected ArrayList tentacles = new ArrayList();
	
	public override IEnumerator Start () 
	{		
		// The base coroutine is started, not awaited, so the fields below are set on the first
		// frame.
		StartCoroutine(base.Start());
		this.tentacles = new ArrayList();
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");		//hope you're not using this tag elsewhere
		foreach(GameObject go in enemies)
		{
			if((TreeTentacle)go.GetComponent(typeof(TreeTentacle)) != null)
			{
				this.tentacles.Add((TreeTentacle)go.GetComponent(typeof(TreeTentacle)));	//Ugh, found this "feature" the hard way
			}
		}
		
		this.target = GameObject.FindWithTag("Player").transform;	
		this.target_go = GameObject.FindWithTag("Player");			
		state = "simmering";
		yield break;
	}
	
	public override void Update () 
	{		
		if(player.num_kills < enemy_count) {return;}
		
		// The music call runs only on the first active frame, because the bar is switched on right
		// after.
		if(!this.uiContainer.bossHealth.active)
		{
			GameObject mcp = GameObject.FindGameObjectWithTag("MCP"); 
			if(mcp != null) ((MCP)mcp.GetComponent(typeof(MCP))).PlayBossMusic(); 
		}
		
		this.uiContainer.bossHealth.active = true;
		
		prev_anm = anm;
		
		switch(state)
		{
			//cases			
			case "simmering":
				StateSimmering();
				break;
			case "attacking":
				StateAttacking();
				break;
		}

		PlayAnimation();
		DoTiming();
	}
	
	public virtual void StateSimmering()
	{
		// With attack_time 2 and attack_variance 2, the wait falls between 2 and 4 seconds.
		if(Time.time - last_attack_time > attack_time * (Random.RandomRange(1.0f, attack_variance)))
		{
			//spawn tentacles
			state = "attacking";
			// The integer max is exclusive, so this yields 1 through numberOfAttacks.
			attack_number = Random.RandomRange(1, numberOfAttacks + 1);
			PlayAnim("attack" + attack_number);
			
			if(attack_number == 3)
			{
				SpawnTentacles();
			}
			
		}
	}
	
	public virtual void StateAttacking()
	{	
		if(!animation.IsPlaying("attack1") && !animation.IsPlaying("attack2") && !animation.IsPlaying("attack3"))
		{		
			state = "simmering";
			last_attack_time = Time.time;
			didhit = false;
			PlayAnim("idle2");
		}
	}
	
	public virtual void SpawnTentacles()
	{		
		foreach(TreeTentacle tentacle in this.tentacles)
		{
			if(tentacle.dont_attack)
			{
				// Each idle tentacle in turn has a 75 percent chance; the first to pass appears
				// and the rest are skipped, so if all fail none appears.
				if(Random.RandomRange(0.0f, 1.0f) > 0.25f)
				{
					StartCoroutine(SpawnTentacle(tentacle));
					break;
				}
			}
		}
	}
	
	public IEnumerator SpawnTentacle(TreeTentacle in_tentacle)
	{		
		yield return new WaitForSeconds(Random.RandomRange(0.0f, 0.25f));		//sloppy, but a lot better than slapping people with tentacles for no visible reason
		
		in_tentacle.Appear();	
	}
	
	public override IEnumerator Flash()
	{	
		StartCoroutine(base.Flash());
		
		// Post-increment: the first two hits raise the count to 1 and 2, and the third sees 2,
		// resets it and forces attack2.
		if(num_times_hit++ >= 2)
		{
			num_times_hit = 0;
			state = "attacking";
			PlayAnim("attack2");
		}
		yield break;
	}
}
