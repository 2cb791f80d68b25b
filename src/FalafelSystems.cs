/*
 * Numbers systems from 32: UPGRADES_SERVER 33, GAMEPLAY 34, MAX_SYSTEMS 35.
 */
using SharedSystems;

public class FalafelSystems 
{ 
	public enum Systems
	{
        FALAFEL_SERVER = 32,
		UPGRADES_SERVER,
		GAMEPLAY,

        MAX_SYSTEMS
	}
}
