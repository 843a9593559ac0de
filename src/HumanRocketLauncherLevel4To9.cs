/*
 * Declares six empty subclasses of HumanRocketLauncherControllerBase, one for each level suffix
 * from 4 to 9, and each inherits all of its behavior unchanged.
 */
using UnityEngine;

public class HumanRocketLauncherLevel4 : HumanRocketLauncherControllerBase
{
}

public class HumanRocketLauncherLevel5 : HumanRocketLauncherControllerBase
{
}

public class HumanRocketLauncherLevel6 : HumanRocketLauncherControllerBase
{
}

public class HumanRocketLauncherLevel7 : HumanRocketLauncherControllerBase
{
}

public class HumanRocketLauncherLevel8 : HumanRocketLauncherControllerBase
{
}

public class HumanRocketLauncherLevel9 : HumanRocketLauncherControllerBase
{
}
