/*
 * Character actor that uses GFTTheatreActor's behaviour unchanged.
 */
using NinjaUI;
using Spine.Unity;
using UnityEngine;
using Fibers;

public class JonTheatreActor : GFTTheatreActor {	}
