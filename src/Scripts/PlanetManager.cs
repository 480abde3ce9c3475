/*
 * Builds and runs the chain of planets. Each new planet is placed where TrajectoryHelper's arc
 * from the previous planet lands, and that arc is stored as a Trajectory that also seeds atoms
 * along it. Update spins planets, pulls atoms within magnet range toward the HUD target and
 * reports each to Game. Planets are appended in jump order, which NextPlanet and GetTrajectory
 * rely on. CleanUp animates everything away and empties the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class PlanetManager {

	/// <summary>
	/// Also the length of each Trajectory's point array.
	/// </summary>
	private int iterations = 12; // Max count of the trajectory
	/// <summary>
	/// Number of points skipped at each end of an arc when placing atoms; stays 0 until NewPlanet
	/// first sets it.
	/// </summary>
	private int pathCap;
	
	private Constraints constraints;
	
	private List<Planet> _Planets = new List<Planet>();
	private List<Atom> _Atoms = new List<Atom>();
	private List<FireBall> _Fireballs = new List<FireBall>();

	private List<Trajectory> _trajectories = new List<Trajectory>();

	private Sprite[] sprites;
	private GameObject[] atomPrefabs;

	private Player player;

    /// <summary>
    /// Overwritten from PlayerPrefs in the constructor, so a magnet bought later applies only to a
    /// new PlanetManager.
    /// </summary>
    int _MagnetLevel = 1;

	public PlanetManager(Sprite[] _PlanetSprites, GameObject[] _atoms){
		_Planets.Clear();
		_Atoms.Clear();
		
		sprites = _PlanetSprites;
		atomPrefabs = _atoms;
		
		constraints.minScale = 1.45f;
		constraints.maxScale = 3.6f;
		
		constraints.maxDist = 12.5f;
		constraints.minDist = 6f;
		
		constraints.minSpeed = 70f;
		constraints.maxSpeed = 160f;
		
		constraints.minAngle = -25f;
		constraints.maxAngle = -90f;
		
		constraints.minCap = 2;
		constraints.maxCap = 6;

        _MagnetLevel = PlayerPrefs.GetInt("_MagnetLevel", 0);
	}
	
	public void Init(Player _player){
		// The first planet sits at the origin with scale 1.5 and speed 60. The second is generated
		// from it while pathCap is still 0, so atoms go on all 12 points of its arc.
		_Planets.Add(CreatePlanet(new Vector2(0, 0), 1.5f, 60));
		_Planets.Add(CreatePlanet(1f));
		
		player = _player;
		
	}
	
	public void Update(){
		foreach(Planet p in _Planets){
			p.Update();
		}

		for(int i = 0; i < _Atoms.Count; i++){
            if(!_Atoms[i].collected){
                Atom _Atom = _Atoms[i];

                _Atom.Update();

                // By magnet level, the reach from the player is 0.5, 0.7, 0.9 or 1.1 units.
                if(Vector2.Distance(player.transform.position, _Atom.GetTransform().position) <= UpgradeInfo.GetMagnetPower(_MagnetLevel)){
                    // The atom flies to the HUD target over 0.5 s and is made fully transparent
                    // when it arrives rather than destroyed.
                    _Atom.GetTransform()
                        .DOMove(Game.instance.AtomsTweenTarget, 0.5f)
                        .SetEase(Ease.InOutCubic)
                        .OnComplete(() => _Atom.GetGameObject().GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0));

                    Game.instance.ProcessAtom(_Atom);
                }
            }
		}
		
	}
	
	public void CleanUp(){
		foreach(Planet _p in _Planets){
			// Each object shrinks to zero and destroys itself when its tween finishes. The lists
			// are cleared right away, so those tweens keep running on objects no longer tracked.
			_p.GetTransform().DOScale(Vector3.zero, 0.3f).OnComplete(() => _p.DestroyMe());
		}
		
		foreach(Atom _a in _Atoms){
			_a.GetTransform().DOScale(Vector3.zero, 0.5f).OnComplete(() => _a.DestroyMe());
		}

        foreach(FireBall _f in _Fireballs){
            _f.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => _f.KillMe());
        }
		
		_Planets.Clear();
		_Atoms.Clear();
        _Fireballs.Clear();
		_trajectories.Clear();
	}
	
	public void Draw(){
		foreach(Planet p in _Planets){
			p.DebugDraw();
		}
		
		foreach(Trajectory s in _trajectories){
			s.DrawTrajectory();
		}
	}
	
	public void NewPlanet(){
		// Integer Random.Range excludes the maximum, so pathCap is 2 to 5.
		pathCap = Random.Range(constraints.minCap, constraints.maxCap);
		_Planets.Add(CreatePlanet(1f));
	}
	
	private Planet CreatePlanet(Vector2 position, float scale, float speed){
        Planet _planet = new Planet(position, scale, speed, true, sprites[0]);
		_planet.GetTransform().SetParent( GameObject.Find("_Planet Holder").transform );
		return _planet;
	}
	
	private Planet CreatePlanet(float spacing){
        // With no planets yet, this falls back to the starting planet at the origin.
        if(_Planets.Count < 1) { return CreatePlanet(new Vector2(0, 0), 1.5f, 60); }
        
		Planet prevPlanet = _Planets[_Planets.Count - 1];
		
		float lastSize = prevPlanet.GetTransform().localScale.x;
		
		// The SkewedRandomRange result, halved, is the new planet's scale.
		float size = (constraints.minScale.SkewedRandomRange(constraints.maxScale, 0.5f)) / 2;
		
		float tAngle = Random.Range(constraints.minAngle, constraints.maxAngle);
		float tDist = Random.Range (constraints.minDist, constraints.maxDist);
		
		float tSpeed = Random.Range(constraints.minSpeed, constraints.maxSpeed);
		Trajectory _t = new Trajectory(iterations);
		
		// Both radii are multiplied by spacing before being passed in; the returned point becomes
		// the new planet's position.
		Vector2 position = TrajectoryHelper.Iterate(prevPlanet.GetPosition(), lastSize, size, tAngle.InverseAbs(), 13.2f, -19.6f, tDist, (lastSize * spacing), (size * spacing), iterations, _t);

		// Create planet with new trajectory
		Planet planet = new Planet(position, size, tSpeed, RandomSprite());
		planet.GetTransform().SetParent( GameObject.Find("_Planet Holder").transform );
		
		_t.SetStart(prevPlanet);
		_t.SetEnd(planet);
		
		// A fireball appears with 30% chance, only when the centres are more than 8 units apart,
		// placed at their midpoint.
		if(Random.value <= 0.3f && Vector2.Distance(prevPlanet.GetPosition(), planet.GetPosition()) > 8f){
            Vector2 fbPos = (prevPlanet.GetPosition() + planet.GetPosition()) / 2;
            GameObject fireBall = (GameObject)GameObject.Instantiate(Game.instance.visuals.FireBall, fbPos, Quaternion.identity);
            _Fireballs.Add(fireBall.GetComponent<FireBall>());
		}
		
		// About one planet in ten also gets a ring of atoms.
		if(Random.value <= 0.1f){
			CreateAtomsOnPlanet(planet);
		}
		
		_trajectories.Add(_t);
		// With 12 points and pathCap 3, atoms go on indices 3 to 8, six in all.
		_Atoms.AddRange(_t.CreateOnTrajectory(atomPrefabs, pathCap));
		return planet;
	}

    public void CreateAtomsOnPlanet(Planet _planet){
        int particleCount = 10;
        // The ring radius is 1.3 times the planet's scale, e.g. 2.6 units for scale 2.
        float radius = (_planet.GetTransform().localScale.x * 1.3F);

        for(int i = 0; i < particleCount; i++){
            // i runs 0 to 9 against a range of 0 to 10, so the last atom does not land on the
            // first.
            float angle = MathExtensions.map(i, 0, particleCount, 0, Mathf.PI * 2);
            float x = _planet.GetPosition().x + Mathf.Cos(angle) * radius; 
            float y = _planet.GetPosition().y + Mathf.Sin(angle) * radius; 
            _Atoms.Add (new Atom(3, new Vector2(x, y), 0.3f, Game.instance.visuals.atoms[0], AtomType.Normal));
        }
    }
	
	// For Callback
	public void CallBack(int index, Vector3 position){
		// Accepts indices from pathCap to iterations - pathCap inclusive, e.g. 2 to 10 for pathCap
		// 2. About one in five uses the second prefab and AtomType 1. The first Atom argument is
		// always 3 here, where Trajectory passes 10 or 3.
		if(index >= pathCap && index <= iterations - pathCap){
			// Get likey hood of being a multiplier
			int multiplier = Random.value > 0.8f ? 1 : 0;
			
			AtomType _type = (AtomType) multiplier;

			_Atoms.Add(new Atom(3, new Vector2(position.x, position.y), 0.3f, atomPrefabs[multiplier], _type));
		}
	}
	
	public Planet NextPlanet(){
        // GetPlanetIndex returns 0 for an unlisted planet, so an unmatched current planet yields
        // the second planet.
        if(_Planets[GetPlanetIndex(Game.instance.GetCurrentPlanet()) + 1] == null) return null;
        return Game.instance.GetCurrentPlanet() == null ? null : _Planets[GetPlanetIndex(Game.instance.GetCurrentPlanet()) + 1];
	}
	
	public void SetCurrentPlanet(Planet p){
		for(int i = 0; i < _Planets.Count; i++){
			_Planets[i].currentPlanet = false;
		}
		// Every flag is cleared first so only p is marked current.
		p.currentPlanet = true;
	}
	
	public Trajectory GetTrajectory(Planet _planet){
		foreach(Trajectory t in _trajectories){
			// Returns the arc that leaves the given planet; the newest planet has none, giving
			// null.
			if(_planet == t.GetStart()) return t;
		}
		return null;
	}
	
	public Planet ClosestPlanet(Vector2 pos){
        Planet tMin = null;
        float mag = Mathf.Infinity;
        foreach(Planet tp in _Planets){
            Vector2 diff = tp.GetPosition() - pos;
            // Squared distances order the same as distances, so no square root is needed.
            float cMag = diff.sqrMagnitude;
            if(cMag < mag){
                tMin = tp;
                mag = cMag;
            }
        }

        SetCurrentPlanet(tMin);
        return tMin;
    }

	Sprite RandomSprite(){
        return sprites[Random.Range(0, sprites.Length)];
	}

    int GetPlanetIndex(Planet p){
        for(int i = 0; i < _Planets.Count; i++){
            if(_Planets[i] == p) return i;
        }
        // 0 doubles as the not-found result.
        return 0;
    }
}
