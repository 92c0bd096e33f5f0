/*
 * Declares ScoreListController, a class with no members.
 */
using Norlera.Model;

namespace Norlera.Controller
{
	public class ScoreListController
	{
		
	}
}
