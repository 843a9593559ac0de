/// <summary>
/// Declares twenty-four upgrade-branch quest types, numbered 1, 2 and 10 to 31. Every one derives
/// from QuestBase and adds no members, so each behaves exactly as QuestBase does, and a change to
/// that base reaches all of them.
/// </summary>
public class UpgradeBranch1Quest :  QuestBase{}
public class UpgradeBranch2Quest :  QuestBase{}
/// <summary>
/// From here the numbering resumes at 10 and runs without a break up to 31, again with QuestBase as
/// the only base.
/// </summary>
public class UpgradeBranch10Quest: QuestBase{}
public class UpgradeBranch11Quest: QuestBase{}
public class UpgradeBranch12Quest: QuestBase{}
public class UpgradeBranch13Quest: QuestBase{}
public class UpgradeBranch14Quest: QuestBase{}
public class UpgradeBranch15Quest: QuestBase{}
public class UpgradeBranch16Quest: QuestBase{}
public class UpgradeBranch17Quest: QuestBase{}
public class UpgradeBranch18Quest: QuestBase{}
public class UpgradeBranch19Quest: QuestBase{}
public class UpgradeBranch20Quest: QuestBase{}
public class UpgradeBranch21Quest: QuestBase{}
public class UpgradeBranch22Quest: QuestBase{}
public class UpgradeBranch23Quest: QuestBase{}
public class UpgradeBranch24Quest: QuestBase{}
public class UpgradeBranch25Quest: QuestBase{}
public class UpgradeBranch26Quest: QuestBase{}
public class UpgradeBranch27Quest: QuestBase{}
public class UpgradeBranch28Quest: QuestBase{}
public class UpgradeBranch29Quest: QuestBase{}
public class UpgradeBranch30Quest: QuestBase{}
public class UpgradeBranch31Quest: QuestBase{}
