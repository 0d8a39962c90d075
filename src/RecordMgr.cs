/*
 * Keeps the game's settings and autosave state in PlayerPrefs, storing each value under
 * "key_"+type beside a companion "_s" entry that holds the MD5 of the value wrapped on both sides
 * by the iemi constant. Reads recompute that hash and return the caller's default when it does not
 * match, so a missing or hand-edited entry falls back to the default. Create compares the stored
 * version, migrates old plain keys when it differs, then caches the best score. Degree and StarNum
 * skip this scheme and use raw PlayerPrefs keys.
 */
using UnityEngine;
using System;
using XFramework;

public class RecordMgr : XSingleton<RecordMgr>
{
	const string iemi = "YOUR_SALT_HERE";
	const string CurVersion = "1.0";


	public const string TypeVersion = "version";			//配置版本
	public const string TypeScore = "score";				//历史最高成绩

	public const string TypeEffect = "effect";				//特效开启状态
	public const string TypeMusic = "music";				//音乐开启状态
	public const string TypeASBall = "asBall";				//自动保存球
	public const string TypeASScore = "asScore";			//自动保存成绩
	public const string TypeASCheckPoint = "asCheckPoint";		//自动保存加分
	public const string TypeASReliveTimes = "asReliveTimes";	//自动保存复活次数
	public const string TypeASBallPox = "asBallPox";		//自动保存球的位置
	public const string TypeASBallStatus = "asBallStatus";	//自动保存球状态
	public const string TypePlayTime = "playTime";			//游戏次数记录，用于弹出评分界面，以及评分期间弹出激励视频
	public const string TypeIsRate = "IsRate";				//判断是否已经评分过，实现评分一生只能评一次的功能
	public const string TypeDegree = "asDegree";			//自动保存球的设计关卡，如果关卡变了，说明不是之前暂停的那个存档，需要重新开始玩游戏

	/// <summary>
	/// Together these bound the autosaved ball grid: seven columns by nine rows, so both indices
	/// stay single digits and each concatenated grid key is distinct.
	/// </summary>
	public const  int ColumnCount = 7;	//自动保存球的列数
	public const  int RowCount = 9;		//自动保存球的行数

	int _bestScore;
	public bool isContinue = true;

	protected RecordMgr(){}

	/// <summary>
	/// A first run reads "null" for the version, so migration runs once and the version is stamped
	/// afterwards, leaving later launches to skip it.
	/// </summary>
	public override void Create(){
		if(!ReadConfig(TypeVersion,"null").Equals(CurVersion))
		{
			MigrateCofig();
			WriteConfig(TypeVersion,CurVersion);
		}
		BestScore = ReadIntConfig(TypeScore,0);
	}

	/// <summary>
	/// Returns the hash as lowercase hex, two characters per byte, 32 characters in all.
	/// </summary>
	string md5(string input)
	{
		var md5 = System.Security.Cryptography.MD5.Create();
		var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
		var hash = md5.ComputeHash(inputBytes);
		var sb = new System.Text.StringBuilder();
		for(int i=0;i<hash.Length;++i)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	//读取字符串配置
	public string ReadConfig(string type,string defaultValue)
	{
		Debug.Log("Enter ReadConfig!");
		var value = PlayerPrefs.GetString("key_"+type,defaultValue);
		var md5String = PlayerPrefs.GetString("key_"+type+"_s",string.Empty);
		var md5Value = md5(iemi + value + iemi);

		// A missing key yields the default value and an empty check string, which never equals a
		// 32-character hash, so the default is returned.
		if(md5Value==md5String){
			Debug.Log("Enter ReadConfig! value = "+value);
			return value;
		}

		Debug.Log("Fail To Enter ReadConfig!");
		return defaultValue;
	}

	//读取整数配置
	public int ReadIntConfig(string type,int defaultValue)
	{
		Debug.Log("Enter ReadIntConfig!");
		// The default is passed in as text, so a failed check parses back to the caller's own
		// default value.
		return int.Parse(ReadConfig(type,string.Empty+defaultValue));
	}

	//读取浮点数配置
	public float ReadFloatConfig(string type,float defaultValue)
	{
		return float.Parse(ReadConfig(type,string.Empty+defaultValue));
	}

	//读取bool配置
	public bool ReadBoolConfig(string type,bool defaultValue)
	{
		return bool.Parse(ReadConfig(type,string.Empty+defaultValue));
	}

	//写入字符串配置
	public void WriteConfig(string type,string value)
	{
		PlayerPrefs.SetString("key_"+type,value);
		PlayerPrefs.SetString("key_"+type+"_s",md5(iemi + value + iemi));
	}

	//写入浮点数配置
	public void WriteFloatConfig(string type,float value)
	{
		WriteConfig(type,value+string.Empty);
	}

	//写入整数配置
	public void WriteIntConfig(string type,int value)
	{
		WriteConfig(type,value+string.Empty);
	}

	//写入bool配置
	public void WriteBoolConfig(string type,bool value)
	{
		WriteConfig(type,value+string.Empty);
	}

	//移除配置
	public void RemoveConfig(string type)
	{
		PlayerPrefs.DeleteKey("key_"+type);
		PlayerPrefs.DeleteKey("key_"+type+"_s");
	}


	//迁移旧配置
	void MigrateCofig(){
		// A zero old best score is taken to mean there is no old save, and migration is skipped.
		var oldBestScore = PlayerPrefs.GetInt("BestScore",0);
		if(oldBestScore==0)return;

		// All old values are read into locals first, because the DeleteAll call below wipes every
		// key, old and new.
		var soundState = string.Empty+PlayerPrefs.GetInt("Sound",1);
		var asball = string.Empty+PlayerPrefs.GetInt("AutoSaveBall",0);
		var asscore = string.Empty+PlayerPrefs.GetInt("AutoSaveScore",0);
		var asballx = string.Empty+PlayerPrefs.GetFloat("AutoSaveBallPosX",0);

		var tmArray = new int[ColumnCount][];
		for(int i=0;i<ColumnCount;i++){
			tmArray[i] = new int[RowCount];
			for(int j=0;j<RowCount;j++){
				var key = "AS"+i+j;
				tmArray[i][j] = PlayerPrefs.GetInt(key,0);
			}
		}

		PlayerPrefs.DeleteAll();

		WriteConfig(TypeScore,string.Empty+oldBestScore);
		WriteConfig(TypeEffect,soundState);
		WriteConfig(TypeASBall,asball);
		WriteConfig(TypeASScore,asscore);
		WriteConfig(TypeASBallPox,asballx);


		for(int i=0;i<ColumnCount;i++){
			for(int j=0;j<RowCount;j++){
				// For column 3 and row 5 the key is "asBallStatus35", stored as
				// "key_asBallStatus35"; GetASNumber and SetASNumber build the same form.
				var key = TypeASBallStatus+i+j;
				WriteIntConfig(key,tmArray[i][j]);
			}
		}
	}

	public bool IsGameContinue
	{
		// The game counts as resumable whenever the autosaved score is above zero.
		get{ return ReadIntConfig (TypeASScore,0)>0;}
	}

	public int BestScore
	{
		// Returns the value cached in Create, while the setter writes through to storage on every
		// assignment.
		get{ return _bestScore; }
		set{
			_bestScore = value;
			WriteIntConfig(TypeScore,_bestScore);
		}
	}

	public int AutoSaveBall{
		get{return ReadIntConfig (TypeASBall,0);}
		set{WriteIntConfig(TypeASBall,value);}
	}

	public int AutoSaveScore{
		get{return ReadIntConfig (TypeASScore,0);}
		set{WriteIntConfig(TypeASScore,value);}
	}

	public int AutoSaveCheckPoint {
		// Defaults to -1 rather than 0 when nothing valid is saved.
		get{return ReadIntConfig (TypeASCheckPoint,-1);}
		set{WriteIntConfig(TypeASCheckPoint,value);}
	}

	public int AutoSaveReliveTimes {
		get{return ReadIntConfig (TypeASReliveTimes,0);}
		set{WriteIntConfig(TypeASReliveTimes, value);}
	}

	public float AutoSaveBallPosX{
		get{return ReadFloatConfig (TypeASBallPox,0f);}
		set{WriteFloatConfig(TypeASBallPox,value);}
	}

	//清除所有数据
	public void ClearAllData()
	{
		AutoSaveBall = 0;
		AutoSaveScore = 0;
		AutoSaveBallPosX = 0;

		for(int i=0;i<ColumnCount;i++){
			for(int j=0;j<RowCount;j++){
				var key = TypeASBallStatus+i+j;
				WriteIntConfig(key,0);
			}
		}
	}

	//获取自动保存的球信息
	public int GetASNumber(int row,int hang)
	{
		var key = TypeASBallStatus+row+hang;
		return ReadIntConfig(key,0);
	}
	//保存自动保存的球信息
	public void SetASNumber(int row,int hang,int number)
	{
		var key = TypeASBallStatus+row+hang;
		WriteIntConfig(key,number);
	}

	public int PlayTimeTrack {
		get {
			return ReadIntConfig (TypePlayTime,0);
		}

		set {
			WriteIntConfig (TypePlayTime, value);
		}
	}

	public bool IsRate {
		get {
			return ReadBoolConfig (TypeIsRate,false);
		}

		set {
			WriteBoolConfig (TypeIsRate, value);
		}
	}

	public string Degree {
		get {
			// Read without the "key_" prefix or hash check, so a tampered value is returned as is.
			return PlayerPrefs.GetString ("degree");
		}

		set {
			PlayerPrefs.SetString ("degree", value);
		}
	}

	public int StarNum {
		get {
			return PlayerPrefs.GetInt ("starNum");
		}

		set {
			PlayerPrefs.SetInt ("starNum", value);
		}
	}
}
